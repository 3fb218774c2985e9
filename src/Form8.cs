/*
 * Lists every serial port the system reports, each with a hardware ID looked up through the
 * /dev/serial/by-id links, and takes a password. After the dialog closes, the caller reads the
 * selection with get_user_choices.
 */
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ProfibusViewer
{
    /*选择设备窗口*/
    public partial class Form8 : Form
    {
        public Form8()
        {
            InitializeComponent();
            foreach (string strPort in SerialPort.GetPortNames())
            {
                listView1.Items.Add(new ListViewItem(new string[] { strPort, getHardwareID(strPort) }));
            }
        }

        /// <summary>
        /// readlink returns the byte count of the link target without a terminating zero, or -1 on
        /// failure, so only a positive length is used.
        /// </summary>
        [DllImport("libc")]
        private static extern int readlink(string strPath, byte[] aucBuffer, int iBufferSize);

        /*硬件ID: USB虚拟串口为 /dev/serial/by-id 中指向它的条目名, 其他端口为"非VCP端口"*/
        private static string getHardwareID(string strPort)
        {
            string strByIdPath = "/dev/serial/by-id";
            if (Directory.Exists(strByIdPath))
            {
                byte[] aucTarget = new byte[4096];
                foreach (string strEntry in Directory.GetFileSystemEntries(strByIdPath))
                {
                    // An entry's link target is usually relative, e.g. ../../ttyUSB0.
                    int iLen = readlink(strEntry, aucTarget, aucTarget.Length);
                    // The relative target is resolved against the by-id folder, so ../../ttyUSB0
                    // becomes /dev/ttyUSB0, and it must equal the port name exactly.
                    if (iLen > 0 && Path.GetFullPath(Path.Combine(strByIdPath, Encoding.UTF8.GetString(aucTarget, 0, iLen))) == strPort)
                    {
                        return Path.GetFileName(strEntry);
                    }
                }
            }
            // Also returned when the by-id folder does not exist.
            return "非VCP端口";
        }

        /*取得用户的选择: 设备号从1开始, 未选择时为0*/
        public void get_user_choices(ref int device_num, ref string strComPortNumber, ref string strHardwareID, ref string strPassword)
        {
            // With nothing selected, only device_num is written and the other references keep
            // their values.
            if (listView1.SelectedItems.Count == 0)
            {
                device_num = 0;
                return;
            }
            ListViewItem cItem = listView1.SelectedItems[0];
            // Index counts from 0, so the first row gives device number 1.
            device_num = cItem.Index + 1;
            strComPortNumber = cItem.SubItems[0].Text;
            strHardwareID = cItem.SubItems[1].Text;
            strPassword = textBox1.Text;
        }
    }
}
