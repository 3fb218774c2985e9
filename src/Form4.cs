/*
 * About dialog showing the program name and the given version with one decimal, so 2 shows as 2.0.
 */
using System.Windows.Forms;

namespace ProfibusViewer
{
    /*关于窗口*/
    public partial class Form4 : Form
    {
        public Form4(float fVersionNo)
        {
            InitializeComponent();
            label1.Text = string.Format("ProfiViewerCOM\r\n\r\n版本: {0:F1}", fVersionNo);
        }
    }
}
