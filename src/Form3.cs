/*
 * Read-only help window; all of its text is set at design time.
 */
using System.Windows.Forms;

namespace ProfibusViewer
{
    /*使用帮助窗口*/
    public partial class Form3 : Form
    {
        public Form3()
        {
            InitializeComponent();
        }
    }
}
