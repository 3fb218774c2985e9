/*
 * Tests the device dialog on its own and the rules Form1 is expected to apply once a device is
 * chosen: caption, frame limit, save items, the no-device warning, and when a new frame limit is
 * taken or refused.
 */
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ProfibusViewer.Tests.Driver;

namespace ProfibusViewer.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void DeviceDialogListsEveryPortWithItsHardwareId()
        {
            using (Form8 dialog = new Form8())
            {
                ListView ports = Get<ListView>(dialog, "listView1");
                // Rows follow the GetPortNames order; nothing is selected yet, so get_user_choices
                // reports 0.
                Assert.Equal(SerialPort.GetPortNames(), ports.Items.Cast<ListViewItem>().Select(i => i.Text));
                int num = -1;
                string port = "", id = "", password = "";
                dialog.get_user_choices(ref num, ref port, ref id, ref password);
                Assert.Equal(0, num);
            }
        }

        /// <summary>
        /// The toolbar button and the two menu items that save a recording; they are expected to be
        /// enabled or disabled together.
        /// </summary>
        static readonly string[] SaveItems = { "toolStripButton8", "保存记录文件ToolStripMenuItem", "saveToolStripMenuItem" };

        static decimal FrameLimitDialogMaximum(Form1 form)
        {
            decimal maximum = 0;
            // Armed before the click because ShowDialog blocks; it reads the limit and then
            // cancels, so iMaxFrameNums stays as it was.
            WhenShown<Form7>(dialog =>
            {
                maximum = Get<NumericUpDown>(dialog, "numericUpDown1").Maximum;
                Get<Button>(dialog, "button2").PerformClick();
            });
            Click(form, "toolStripMenuItem2");
            return maximum;
        }

        [Fact]
        public void DeviceRulesSetCaptionBaudSavingAndFrameLimit()
        {
            using (Form1 form = Open())
            {
                // Any hardware ID other than 非VCP端口 is expected to mean demo mode: the caption
                // suffix, a limit of 1000, and saving and toolStripButton7 disabled.
                ChooseDevice(form, "/dev/ttyUSB7", "usb-Unlicensed_Adapter-if00-port0");
                Assert.Equal("ProfiViewerCOM(Demo)", form.Text);
                Assert.Equal(1000, Get<int>(form, "iMaxFrameNums"));
                Assert.All(SaveItems, item => Assert.False(Get<ToolStripItem>(form, item).Enabled));
                Assert.False(Get<ToolStripItem>(form, "toolStripButton7").Enabled);
                Assert.Equal(1000, FrameLimitDialogMaximum(form));
                Assert.Equal("/dev/ttyUSB7", Get<string>(form, "strCurrComPortNumber"));

                // A plain port is expected to raise the limit to 20000 and enable saving again.
                ChooseDevice(form, "/dev/ttyS7", "非VCP端口");
                Assert.Equal("ProfiViewerCOM", form.Text);
                Assert.Equal(20000, Get<int>(form, "iMaxFrameNums"));
                Assert.All(SaveItems, item => Assert.True(Get<ToolStripItem>(form, item).Enabled));
                Assert.True(Get<ToolStripItem>(form, "toolStripButton7").Enabled);
                Assert.Equal(20000, FrameLimitDialogMaximum(form));
            }
        }

        [Fact]
        public void ChoosingNoPortWarnsThatNoDeviceIsConnected()
        {
            using (Form1 form = Open())
            {
                // OK is pressed with nothing selected.
                WhenShown<Form8>(dialog => Get<Button>(dialog, "button1").PerformClick());
                var message = CatchMessage();
                Click(form, "toolStripButton9");
                Assert.Equal("无连接设备！", message());
            }
        }

        [Fact]
        public void FrameLimitIsTakenFromItsDialogButNotWhileRecording()
        {
            using (Form1 form = Open())
            {
                ChooseDevice(form, "/dev/ttyS7", "非VCP端口");
                WhenShown<Form7>(dialog =>
                {
                    Get<NumericUpDown>(dialog, "numericUpDown1").Value = 100;
                    Get<Button>(dialog, "button1").PerformClick();
                });
                Click(form, "toolStripMenuItem2");
                Assert.Equal(100, Get<int>(form, "iMaxFrameNums"));

                Record(form);
                // Each 0xE5 is a one-byte short acknowledge and counts as one frame; the 101st is
                // expected to find the table full at 100 rows.
                for (int i = 0; i < 101; i++)
                    Feed(form, new byte[] { 0xE5 });
                Assert.Equal(100, Grid(form, "dataGridView2").Rows.Count);
                Assert.Equal("缓冲区使用率: 100%", Get<ToolStripItem>(form, "toolStripStatusLabel6").Text);

                WhenShown<Form7>(dialog =>
                {
                    Get<NumericUpDown>(dialog, "numericUpDown1").Value = 500;
                    Get<Button>(dialog, "button1").PerformClick();
                });
                // While recording, the new value 500 is expected to be refused with a message, and
                // the limit stays at 100.
                var message = CatchMessage();
                Click(form, "toolStripMenuItem2");
                Assert.Equal("请先停止记录！", message());
                Assert.Equal(100, Get<int>(form, "iMaxFrameNums"));
            }
        }
    }
}
