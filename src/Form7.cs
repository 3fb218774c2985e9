/*
 * Asks for the maximum frame count within limits the caller gives; after it closes, the caller
 * reads the value through get_setting_result.
 */
using System.Windows.Forms;

namespace ProfibusViewer
{
    /*最大记录帧数设置窗口*/
    public partial class Form7 : Form
    {
        public Form7(int iCurrent, int iLowLimit, int iUpLimit)
        {
            InitializeComponent();
            // The limits are set before Value because NumericUpDown throws when Value lies outside
            // Minimum..Maximum.
            numericUpDown1.Minimum = iLowLimit;
            numericUpDown1.Maximum = iUpLimit;
            numericUpDown1.Value = iCurrent;
            label1.Text = string.Format("最大记录帧数 ({0} - {1}):", iLowLimit, iUpLimit);
        }

        /*取得设置的帧数*/
        public void get_setting_result(ref int iMaxFrameNums)
        {
            iMaxFrameNums = (int)numericUpDown1.Value;
        }
    }
}
