/*
 * Tests recording in Form1 end to end by feeding telegrams into a recording form. The tests then
 * check the live station list, the record and view filters set through the Form2 dialog, and the
 * byte and detail panes for clicked rows. They also cover saving and reopening a recording file
 * and removing the oldest rows. Handlers are called by name with null senders and hand-built event
 * args, so no real clicks or timer ticks are involved.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ProfibusViewer.Tests.Driver;

namespace ProfibusViewer.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// Opens a form, starts recording and feeds the telegrams in the given order. The caller
        /// owns the returned form and must dispose it.
        /// </summary>
        static Form1 Recording(params byte[][] telegrams)
        {
            Form1 form = Open();
            Record(form);
            foreach (byte[] telegram in telegrams)
                Feed(form, telegram);
            return form;
        }

        /// <summary>
        /// Raises a grid's cell-click handler for column 0 of the given row, with a null sender.
        /// </summary>
        static void ClickCell(Form1 form, string handler, int row) =>
            Call(form, handler, null, new DataGridViewCellEventArgs(0, row));

        [Fact]
        public void LiveListColoursMastersAndSlavesAndShowsStationDetails()
        {
            using (Form1 form = Recording(StatusReq, StatusRsp))
            {
                Call(form, "timer2_Tick", null, EventArgs.Empty);
                DataGridView map = Grid(form, "dataGridView1");
                // With ten stations per map row, cells 2 and 5 of row 0 are stations 2 and 5. The
                // status exchange marks 2 as a master and 5 as a slave, which gives one of each in
                // the count below.
                Assert.Equal(Color.MediumVioletRed, map.Rows[0].Cells[2].Style.BackColor);
                Assert.Equal(Color.Cyan, map.Rows[0].Cells[5].Style.BackColor);
                Assert.Equal("主站数目：1      从站数目：1\n", Get<RichTextBox>(form, "richTextBox3").Text.Replace("\r", ""));

                // The current cell matches the event args' cell, so whichever one the handler
                // reads points at station 5.
                map.CurrentCell = map.Rows[0].Cells[5];
                Call(form, "dataGridView1_CellClick", null, new DataGridViewCellEventArgs(5, 0));
                Assert.Contains("设备类型: 从站", Get<TextBox>(form, "textBox2").Text);
                Assert.Contains("设备状态：在线", Get<TextBox>(form, "textBox2").Text);
                map.CurrentCell = map.Rows[0].Cells[7];
                Call(form, "dataGridView1_CellClick", null, new DataGridViewCellEventArgs(7, 0));
                // Station 7 never sent or received a telegram, so the map has no device for it.
                Assert.Equal("无此设备！", Get<TextBox>(form, "textBox2").Text);

                // Six silent ticks take a station offline.
                for (int i = 0; i < 6; i++)
                    Call(form, "timer2_Tick", null, EventArgs.Empty);
                Assert.Equal(Color.Yellow, map.Rows[0].Cells[5].Style.BackColor);
            }
        }

        [Fact]
        public void RecordFilterTakesTheDialogsChoiceOnOkOnly()
        {
            using (Form1 form = Open())
            {
                WhenShown<Form2>(dialog =>
                {
                    // Here button2 leaves the filter unchanged even though SD1 was unticked, while
                    // button1 below applies the same change.
                    Get<CheckBox[]>(dialog, "aCheckBoxes").First(b => b.Text == "SD1").Checked = false;
                    Get<Button>(dialog, "button2").PerformClick();
                });
                Click(form, "设置记录过滤条件ToolStripMenuItem");
                Assert.True(Get<CPROFIBUS_FILTER>(form, "cRecordFilterRlt").bSD1_Checked);

                WhenShown<Form2>(dialog =>
                {
                    Get<CheckBox[]>(dialog, "aCheckBoxes").First(b => b.Text == "SD1").Checked = false;
                    Get<Button>(dialog, "button1").PerformClick();
                });
                Click(form, "设置记录过滤条件ToolStripMenuItem");
                Assert.False(Get<CPROFIBUS_FILTER>(form, "cRecordFilterRlt").bSD1_Checked);

                Record(form);
                // Both telegrams arrive in one chunk. With SD1 filtered out, only the SD2 Set_Prm
                // request becomes a row.
                Feed(form, StatusReq.Concat(SetPrmReq).ToArray());
                DataGridView table = Grid(form, "dataGridView2");
                Assert.Equal(1, table.Rows.Count);
                Assert.Equal("SD2", Cell(table, 0, 1));
            }
        }

        [Fact]
        public void ViewFilterRebuildsTheViewWithTheChosenStations()
        {
            using (Form1 form = Recording(StatusReq, StatusRsp, DataReq, DataRsp))
            {
                WhenShown<Form2>(dialog =>
                {
                    Get<CheckBox[]>(dialog, "aCheckBoxes").First(b => b.Text == "全部站点").Checked = false;
                    CheckedListBox stations = Get<CheckedListBox>(dialog, "checkedListBox1");
                    // Only list index 6 stays ticked, so the view keeps just the frames involving
                    // station 6.
                    for (int i = 0; i < 127; i++)
                        stations.SetItemChecked(i, i == 6);
                    Get<Button>(dialog, "button1").PerformClick();
                });
                Click(form, "toolStripButton11");
                DataGridView view = Grid(form, "dataGridView3");
                // View rows keep their record sequence numbers. The data request and response were
                // fed third and fourth, so with numbering from 0 they are 2 and 3.
                Assert.Equal(new[] { "2", "3" }, view.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()));
                Assert.Equal("2->6", Cell(view, 0, 2));
                Assert.Equal("01 02 03", Cell(view, 0, 8));
            }
        }

        [Fact]
        public void ClickedRowsShowTheirBytesAndDetails()
        {
            byte[] setPrmDpv1 = Telegram(0x85, 0x82, 0x5D, 0x3D, 0x3E, 0x88, 0x01, 0x02, 0x0B, 0x12, 0x34, 0x00, 0x80, 0x00, 0x00);
            using (Form1 form = Recording(StatusReq, SetPrmReq, new byte[] { 0xE5 }, setPrmDpv1))
            {
                // Row 3 is the DPV1 Set_Prm telegram. Row 1 is SetPrmReq: its data bytes fill
                // richTextBox1, and richTextBox5 gets the whole frame as space-separated
                // upper-case hex.
                ClickCell(form, "dataGridView2_CellClick", 3);
                Assert.Contains("DPV1_Status_2:\r\n  normal check", Get<TextBox>(form, "textBox2").Text);
                ClickCell(form, "dataGridView2_CellClick", 1);
                Assert.Equal("88 01 02 0B 12 34 00", Get<RichTextBox>(form, "richTextBox1").Text);
                Assert.Equal(string.Join(" ", SetPrmReq.Select(b => b.ToString("X2"))), Get<RichTextBox>(form, "richTextBox5").Text);
                string details = Get<TextBox>(form, "textBox2").Text;
                Assert.Contains("报文类型:SD2", details);
                Assert.Contains("地址信息:2->5", details);
                Assert.Contains("操作:Set_Prm.req", details);
                Assert.Contains("Watchdog is on", details);

                // The view table is rebuilt first, so that its row 2 holds the single 0xE5 short
                // acknowledgement.
                Call(form, "displayFrameInListviewWithviewFilterRefresh");
                ClickCell(form, "dataGridView3_CellClick", 2);
                Assert.Equal("E5", Get<RichTextBox>(form, "richTextBox4").Text);
                Assert.Contains("操作:短确认响应", Get<TextBox>(form, "textBox2").Text);
            }
        }

        [Fact]
        public void DataExchangeDetailsListEveryDataByte()
        {
            // The second telegram carries no data bytes, so its details end at the operation line
            // with no byte list.
            using (Form1 form = Recording(DataReq, Telegram(6, 2, 0x7D)))
            {
                ClickCell(form, "dataGridView2_CellClick", 0);
                Assert.EndsWith("操作:Data_Exch.req\r\n字节 1: 0x01\r\n字节 2: 0x02\r\n字节 3: 0x03\r\n", Get<TextBox>(form, "textBox2").Text);
                ClickCell(form, "dataGridView2_CellClick", 1);
                Assert.EndsWith("操作:Data_Exch.req\r\n", Get<TextBox>(form, "textBox2").Text);
            }
        }

        [Fact]
        public void SavedRecordingOpensAgainRowForRow()
        {
            // Runs inside a fresh temporary folder made the current directory, and the recording
            // file sits in its Data subfolder. The finally block restores the directory and
            // deletes the folder even when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string before = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "Data", "run.MRD");
                string[][] saved;
                using (Form1 form = Recording(StatusReq, SetPrmReq, new byte[] { 0xE5 }, DataRsp))
                {
                    // The device and file choices are queued before the save click. The saved
                    // file's first line then holds the row count, 4.
                    ChooseDevice(form, "/dev/ttyS7", "非VCP端口");
                    ChooseFile(file);
                    Click(form, "toolStripButton8");
                    saved = Rows(Grid(form, "dataGridView2"));
                }
                Assert.Equal("4", File.ReadLines(file).First());

                using (Form1 form = Open())
                {
                    ChooseFile(file);
                    Click(form, "toolStripButton6");
                    // Opening the file fills both the record table and the view table with the
                    // same rows, and the status label shows the count.
                    Assert.Equal(saved, Rows(Grid(form, "dataGridView2")));
                    Assert.Equal(saved, Rows(Grid(form, "dataGridView3")));
                    Assert.Equal("4", Get<ToolStripItem>(form, "toolStripStatusLabel8").Text);
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(before);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Flattens a grid into the text of each cell, row by row, for whole-table comparison. A
        /// cell holding null would throw here.
        /// </summary>
        static string[][] Rows(DataGridView grid) =>
            grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value.ToString()).ToArray()).ToArray();

        [Fact]
        public void FirstTenRowsAreRemoved()
        {
            using (Form1 form = Recording(Enumerable.Repeat(new byte[] { 0xE5 }, 12).ToArray()))
            {
                // Twelve short acknowledgements give rows numbered 0 to 11. One click drops rows 0
                // to 9 and leaves 10 and 11, and a second click on those two rows empties the
                // table.
                Click(form, "toolStripButton10");
                DataGridView table = Grid(form, "dataGridView2");
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal("10", Cell(table, 0, 0));
                Click(form, "toolStripButton10");
                Assert.Equal(0, table.Rows.Count);
            }
        }
    }
}
