/*
 * Checks the main window through the Driver helpers. Each test opens a Form1, reads or drives its
 * private controls and handlers by name, and disposes the form at the end of its using block. The
 * tests cover the start-up layout, locking and resetting the baud rate, the help and about
 * dialogs, and refusing to exit while recording.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ProfibusViewer.Tests.Driver;

namespace ProfibusViewer.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsStationMapTablesAndLockedBaudRate()
        {
            using (Form1 form = Open())
            {
                Assert.Equal("ProfiViewerCOM", form.Text);
                DataGridView map = Grid(form, "dataGridView1");
                // The station map holds ten stations per row, so station = row × 10 + column. Row
                // 4, column 7 is 47, and stations 0 to 126 need 13 rows, which leaves row 12 empty
                // from column 7 onward.
                Assert.Equal(13, map.Rows.Count);
                Assert.Equal("47", Cell(map, 4, 7));
                Assert.Equal("126", Cell(map, 12, 6));
                Assert.Null(map.Rows[12].Cells[7].Value);
                string[] headers = { "序号", "帧类型", "地址", "服务", "报文类型", "Req/Rsp", "SAPs", "数据长度", "数据", "帧长", "帧数据" };
                Assert.Equal(headers, Grid(form, "dataGridView2").Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                Assert.Equal(headers, Grid(form, "dataGridView3").Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                Assert.Equal("9.6k", Get<ToolStripComboBox>(form, "toolStripComboBox1").Text);
                Assert.False(Get<ToolStripItem>(form, "toolStripButton7").Enabled);
            }
        }

        [Fact]
        public void BaudRateIsSetFromTheComboAndResetUnlocksIt()
        {
            using (Form1 form = Open())
            {
                Call(form, "initiateToolStripComboBox1", true);
                ToolStripComboBox combo = Get<ToolStripComboBox>(form, "toolStripComboBox1");
                combo.Text = "187.5k";
                Click(form, "toolStripButton7");
                // The combo text "187.5k" becomes 187500 in iBaudRate. The second click unlocks
                // the combo but keeps that rate.
                Assert.Equal(187500, Get<int>(form, "iBaudRate"));
                Assert.Equal("重设波特率", Get<ToolStripItem>(form, "toolStripButton7").Text);
                Assert.False(combo.Enabled);
                Click(form, "toolStripButton7");
                Assert.True(combo.Enabled);
                Assert.Equal(187500, Get<int>(form, "iBaudRate"));
            }
        }

        [Fact]
        public void HelpAndAboutOpenTheirDialogs()
        {
            using (Form1 form = Open())
            {
                string about = null;
                // The callback is registered before the click so it is in place when the dialog
                // appears. It reads the first label and closes the dialog so the test can
                // continue.
                WhenShown<Form4>(f => { about = f.Controls.OfType<Label>().First().Text; f.Close(); });
                Click(form, "关于ToolStripMenuItem");
                Assert.Contains("ProfiViewerCOM", about);
                Assert.Contains("1.0", about);
                bool help = false;
                WhenShown<Form3>(f => { help = true; f.Close(); });
                Click(form, "使用帮助ToolStripMenuItem");
                Assert.True(help);
            }
        }

        [Fact]
        public void ExitIsRefusedWhileRecording()
        {
            using (Form1 form = Open())
            {
                Record(form);
                // The message catcher is set up before the click, and its result is read after the
                // click has run.
                var message = CatchMessage();
                Click(form, "退出程序ToolStripMenuItem");
                Assert.Equal("未停止记录！", message());
                Assert.True(form.Visible);
            }
        }
    }
}
