/*
 * Runs the serial capture side of the main form: it fills the 127-station grid, shows the baud
 * rate, and opens or closes the port and starts or stops recording through two toolbar buttons
 * whose captions act as their state. While the port is open, timer1 polls it every 50 ms and
 * passes each block it reads to SimpleParseDPFrame. Starting a recording clears both frame grids
 * and resets the frame counter, and bCaptureIsOn holds whether recording is on.
 * disable_device_functions closes the hardware and stops recording before it disables both
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace ProfibusViewer
{
    public partial class Form1 : Form
    {
        /*帧起始字节*/
        private const byte SD1 = 0x10;
        private const byte SD2 = 0x68;
        private const byte SD3 = 0xA2;
        private const byte SD4 = 0xDC;
        private const byte SC = 0xE5;
        private const int MAX_FRAME_LEN = 255;
        private const int MAX_USER_DATA_LEN = 244;
        // Live-list ticks a station may stay silent before it is shown offline.
        private const byte MAX_OFFLINE_TIMES = 5;

        /*上次数据块中未完整的帧*/
        private byte[] aucMsgRest = new byte[256];
        /// <summary>
        /// Counts the valid bytes in aucMsgRest; it is reset to 0 whenever the port is opened, so
        /// leftover bytes from an earlier session are never joined to new data.
        /// </summary>
        private UInt16 uiMsgRestLen = 0;

        /*记录*/
        private int iInputFrameNums = 0;
        /// <summary>
        /// Starts at the upper end of the 100..1000 range set by the next two fields.
        /// </summary>
        private int iMaxFrameNums = 1000;
        private int iMaxFrameNumsLowLimit = 100;
        private int iMaxFrameNumsUpLimit = 1000;
        private bool bCaptureIsOn = false;
        /// <summary>
        /// Recording and view use separate filters; both start letting everything through.
        /// </summary>
        private CPROFIBUS_FILTER cRecordFilterRlt = new CPROFIBUS_FILTER();
        private CPROFIBUS_FILTER cViewFilterRlt = new CPROFIBUS_FILTER();

        /*活动表*/
        private List<CPROFIBUS_DEVICE> asDevicetList = new List<CPROFIBUS_DEVICE>();
        private bool bNetworkChanged = false;
        private bool bCloseDev = false;

        /*设备*/
        private int device_num = 0;
        private string strCurrComPortNumber = "";
        private string strCurrHardwareID = "";
        private string strCurrPassword = "";
        // The hardware ID of the one adapter this copy is licensed to.
        private string strThisHardwareID = "usb-PV_COM_Adapter_LIC7A3F91D2-if00-port0";
        private float fVersionNo = 1.0f;
        private int iBaudRate = 9600;

        public Form1()
        {
            InitializeComponent();
            /*站点图: 第r行第c列为站点 r*10+c*/
            dataGridView1.Rows.Add(13);
            // Station i goes to row i/10, column i%10, so station 57 sits in row 5, column 7; 13
            // rows give 130 cells, leaving the last three cells of row 12 empty.
            for (int i = 0; i < 127; i++)
            {
                dataGridView1.Rows[i / 10].Cells[i % 10].Value = i;
            }
            initiateToolStripComboBox1(false);
            disable_device_functions();
        }

        /*初始化波特率设置框*/
        private void initiateToolStripComboBox1(bool bEnable)
        {
            // Shows iBaudRate in the combo's own notation, e.g. 187500 as "187.5k" and 1500000 as
            // "1.5M".
            if (iBaudRate >= 1000000)
            {
                // InvariantCulture keeps the decimal point under locales that use a comma, so the
                // text matches the combo items; 9600 becomes "9.6k".
                toolStripComboBox1.Text = (iBaudRate / 1000000.0).ToString(CultureInfo.InvariantCulture) + "M";
            }
            else
            {
                toolStripComboBox1.Text = (iBaudRate / 1000.0).ToString(CultureInfo.InvariantCulture) + "k";
            }
            toolStripComboBox1.Enabled = bEnable;
            toolStripButton7.Enabled = bEnable;
        }

        /*设备相关功能有效*/
        private void enable_device_functions()
        {
            toolStripButton1.Enabled = true;
            toolStripButton2.Enabled = true;
        }

        /*设备相关功能无效: 先关闭硬件、停止记录*/
        private void disable_device_functions()
        {
            // Calling the click handlers directly reuses their close and stop paths, so the port
            // is closed and timer1 stopped before the buttons are disabled.
            if (toolStripButton1.Text == "关闭硬件")
            {
                toolStripButton1_Click(this, EventArgs.Empty);
            }
            if (toolStripButton2.Text == "停止记录")
            {
                toolStripButton2_Click(this, EventArgs.Empty);
            }
            toolStripButton1.Enabled = false;
            toolStripButton2.Enabled = false;
        }

        /*点击打开/关闭硬件按钮*/
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // The button text doubles as its state, as with toolStripButton7.
            if (toolStripButton1.Text == "打开硬件")
            {
                // If Open throws, the caption stays "打开硬件" and timer1 is not started, so the next
                // click simply tries again.
                try
                {
                    serialPort1.PortName = strCurrComPortNumber;
                    serialPort1.BaudRate = iBaudRate;
                    uiMsgRestLen = 0;
                    serialPort1.Open();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "警告！");
                    return;
                }
                timer1.Start();
                toolStripButton1.Text = "关闭硬件";
            }
            else
            {
                // timer1 stops first so no tick reads from a port that is being closed.
                timer1.Stop();
                serialPort1.Close();
                offlineLivelistQuickly();
                toolStripButton1.Text = "打开硬件";
            }
        }

        /*点击开始/停止记录按钮*/
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (toolStripButton2.Text == "开始记录")
            {
                // A new recording starts empty and is numbered from 0.
                dataGridView2.Rows.Clear();
                dataGridView3.Rows.Clear();
                iInputFrameNums = 0;
                bCaptureIsOn = true;
                toolStripButton2.Text = "停止记录";
            }
            else
            {
                bCaptureIsOn = false;
                toolStripButton2.Text = "开始记录";
            }
        }

        /*定时器1: 读取串口*/
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Mono never raises SerialPort.DataReceived, so the port is polled. One read takes at
            // most 3072 bytes, the largest block SimpleParseDPFrame accepts.
            if (serialPort1.IsOpen && serialPort1.BytesToRead > 0)
            {
                byte[] aucBuffer = new byte[1024 * 3];
                // Read returns the number of bytes actually read, which can be fewer than the
                // buffer holds, and only that many are parsed; the UInt16 cast is exact because
                // iLen is at most 3072.
                int iLen = serialPort1.Read(aucBuffer, 0, aucBuffer.Length);
                SimpleParseDPFrame(aucBuffer, (UInt16)iLen);
            }
        }
    }
}
