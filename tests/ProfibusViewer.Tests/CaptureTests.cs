/*
 * Tests capture in two ways: through a real serial port on a socat pseudo-terminal pair, and by
 * handing bytes straight to the parser with Feed. They cover opening and closing the hardware,
 * starting and stopping a recording, a telegram split across reads, checksum errors and noise, and
 * the type shown for each telegram. Each test builds and disposes its own Form1, and WithHardware
 * also closes the port whatever the outcome.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static ProfibusViewer.Tests.Driver;

namespace ProfibusViewer.Tests
{
    /// A pseudo-terminal pair made by socat: the program opens Port, the test writes the bus's bytes to Bus.
    sealed class PtyPair : IDisposable
    {
        readonly Process socat;
        public readonly string Port, Bus;

        public PtyPair()
        {
            // A fresh random folder for each pair keeps the link names from clashing with an
            // earlier run.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Port = Path.Combine(folder, "port");
            Bus = Path.Combine(folder, "bus");
            // raw and echo=0 pass bytes through unchanged and send nothing back, so what is
            // written to Bus reaches Port as it is.
            socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={Port} pty,raw,echo=0,link={Bus}") { UseShellExecute = false });
            // Waits up to 100 × 50 ms = 5 s for socat to create both links; if they never appear,
            // the constructor returns anyway.
            for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(Bus)); i++)
                Thread.Sleep(50);
        }

        public void Write(byte[] bytes)
        {
            using (FileStream bus = new FileStream(Bus, FileMode.Open, FileAccess.Write))
                bus.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            // Waiting for the exit ensures both ptys are gone before the next test creates its
            // own.
            socat.Kill();
            socat.WaitForExit();
        }
    }

    public class CaptureTests
    {
        /// Runs `test` with the hardware opened on a fresh pty pair; the port is closed after, even when
        /// the test fails, since Form1 warns with a modal message while it is open.
        static void WithHardware(Action<Form1, PtyPair> test)
        {
            using (PtyPair pty = new PtyPair())
            {
                Form1 form = Open();
                try
                {
                    // The hardware ID 非VCP端口 marks a plain serial port, which DeviceTests expects
                    // to get the full limits.
                    ChooseDevice(form, pty.Port, "非VCP端口");
                    Click(form, "toolStripButton1");
                    test(form, pty);
                }
                finally
                {
                    // Closing the SerialPort itself needs no click, so this works whatever state
                    // the test left the toggle in.
                    Get<SerialPort>(form, "serialPort1").Close();
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void HardwareOpensThePortAndClosingTakesStationsOffline()
        {
            WithHardware((form, pty) =>
            {
                SerialPort port = Get<SerialPort>(form, "serialPort1");
                Assert.True(port.IsOpen);
                Assert.Equal(pty.Port, port.PortName);
                Assert.Equal(9600, port.BaudRate);
                Assert.Equal("关闭硬件", Get<ToolStripItem>(form, "toolStripButton1").Text);
                pty.Write(StatusReq);
                // One status request is expected to put one entry in asDevicetList even though
                // recording is off.
                WaitFor(() => Get<System.Collections.IList>(form, "asDevicetList").Count == 1);

                // The catcher is armed before the click because the message box is modal: Click
                // returns only once the box is closed, and the catcher's timer runs inside the
                // box's message loop.
                var message = CatchMessage();
                Click(form, "退出程序ToolStripMenuItem");
                Assert.Equal("未关闭硬件！", message());

                Click(form, "toolStripButton1");
                Assert.False(port.IsOpen);
                Assert.Equal("打开硬件", Get<ToolStripItem>(form, "toolStripButton1").Text);
                // timer2_Tick is called directly instead of waited for; after closing, the first
                // station row is expected to be yellow, the colour the help text gives offline
                // stations, and the master count to be 0.
                Call(form, "timer2_Tick", null, EventArgs.Empty);
                Assert.Equal(Color.Yellow, Grid(form, "dataGridView1").Rows[0].Cells[2].Style.BackColor);
                Assert.StartsWith("主站数目：0", Get<RichTextBox>(form, "richTextBox3").Text);
            });
        }

        [Fact]
        public void PortThatCannotOpenIsReportedAndStaysClosed()
        {
            using (Form1 form = Open())
            {
                // No device sits behind this path, so opening is expected to fail with some
                // message (its text is not checked) and the toggle to keep reading 打开硬件.
                ChooseDevice(form, "/nonexistent/port", "非VCP端口");
                var message = CatchMessage();
                Click(form, "toolStripButton1");
                Assert.NotNull(message());
                Assert.False(Get<SerialPort>(form, "serialPort1").IsOpen);
                Assert.Equal("打开硬件", Get<ToolStripItem>(form, "toolStripButton1").Text);
            }
        }

        [Fact]
        public void TelegramSplitAcrossReadsBecomesOneRowOnlyWhileRecording()
        {
            WithHardware((form, pty) =>
            {
                DataGridView table = Grid(form, "dataGridView2");
                pty.Write(StatusReq);
                WaitFor(() => Get<System.Collections.IList>(form, "asDevicetList").Count == 1);
                // Recording is not on yet, so the status request adds no row.
                Assert.Equal(0, table.Rows.Count);

                Click(form, "toolStripButton2");
                // The first 5 bytes are 68 0C 0C 68 85, the SD2 header and DA of an 18-byte
                // telegram, and they are held back until the rest arrives.
                pty.Write(SetPrmReq.Take(5).ToArray());
                WaitFor(() => Get<ushort>(form, "uiMsgRestLen") == 5);
                // The remaining 13 bytes complete the telegram, giving one Set_Prm row and a
                // status label that reads 1.
                pty.Write(SetPrmReq.Skip(5).ToArray());
                WaitFor(() => table.Rows.Count == 1);
                Assert.Equal("Set_Prm", Cell(table, 0, 4));
                Assert.Equal("1", Get<ToolStripItem>(form, "toolStripStatusLabel8").Text);
            });
        }

        [Fact]
        public void RecordButtonStartsAnEmptyRecordingAndStopsIt()
        {
            using (Form1 form = Open())
            {
                Record(form);
                Feed(form, StatusReq);
                Call(form, "displayFrameInListviewWithviewFilterRefresh");
                // After stopping, the button reads 开始记录 again and a further fed frame adds no row.
                Click(form, "toolStripButton2");
                Assert.Equal("开始记录", Get<ToolStripItem>(form, "toolStripButton2").Text);
                Feed(form, StatusReq);
                Assert.Equal(1, Grid(form, "dataGridView2").Rows.Count);

                // Starting again is expected to clear both tables and to number the next frame
                // from 0.
                Click(form, "toolStripButton2");
                Assert.Equal("停止记录", Get<ToolStripItem>(form, "toolStripButton2").Text);
                Assert.Equal(0, Grid(form, "dataGridView2").Rows.Count);
                Assert.Equal(0, Grid(form, "dataGridView3").Rows.Count);
                Feed(form, StatusReq);
                Assert.Equal("0", Cell(Grid(form, "dataGridView2"), 0, 0));
            }
        }

        [Fact]
        public void ChoosingNoDeviceStopsRecordingAndDisablesCapture()
        {
            using (Form1 form = Open())
            {
                Record(form);
                // OK with no port selected; while recording, this is expected to stop capture and
                // disable both the hardware and the record buttons.
                WhenShown<Form8>(dialog => Get<Button>(dialog, "button1").PerformClick());
                CatchMessage();
                Click(form, "toolStripButton9");
                Assert.False(Get<bool>(form, "bCaptureIsOn"));
                Assert.Equal("开始记录", Get<ToolStripItem>(form, "toolStripButton2").Text);
                Assert.False(Get<ToolStripItem>(form, "toolStripButton1").Enabled);
                Assert.False(Get<ToolStripItem>(form, "toolStripButton2").Enabled);
            }
        }

        [Fact]
        public void BadChecksumBecomesACrimsonErrorRowAndNoiseIsSkipped()
        {
            using (Form1 form = Open())
            {
                Record(form);
                // StatusReq is 10 05 02 49 50 16 (0x05 + 0x02 + 0x49 = 0x50), so raising byte 4
                // breaks the FCS.
                byte[] bad = (byte[])StatusReq.Clone();
                bad[4]++;
                // The body is 3 + 247 = 250 bytes, so LE is 250; the test expects no row from it.
                byte[] tooLong = Telegram(6, 2, 0x7D, new byte[247]);
                Feed(form, new byte[] { 0x00, 0x37 }.Concat(bad).Concat(tooLong).Concat(SetPrmReq).ToArray());
                DataGridView table = Grid(form, "dataGridView2");
                // Only two rows are expected: the bad-FCS frame, with no type in column 1 and a
                // crimson cell 10, and SetPrmReq as SD2; the bytes 00 37 and the long telegram
                // leave no row.
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal("", Cell(table, 0, 1));
                Assert.Equal(Color.Crimson, table.Rows[0].Cells[10].Style.BackColor);
                Assert.Equal("SD2", Cell(table, 1, 1));
            }
        }

        [Fact]
        public void Sd3Dpv1AndLongTelegramsGetTheirTypes()
        {
            using (Form1 form = Open())
            {
                Record(form);
                // An SD3 telegram has no length field and carries exactly 8 data bytes after DA,
                // SA and FC.
                byte[] body = { 5, 2, 0x49, 1, 2, 3, 4, 5, 6, 7, 8 };
                Feed(form, new byte[] { 0xA2 }.Concat(body).Concat(new[] { (byte)body.Sum(b => b), (byte)0x16 }).ToArray());
                // A DPV1 read response from slave SAP 40 to SAP 50, then an idle request back.
                Feed(form, Telegram(0x82, 0x85, 0x08, 50, 40, 0x5E, 0x01, 0x02, 0x01, 0xAA));
                Feed(form, Telegram(0x85, 0x82, 0x7D, 40, 50, 0x48, 0x00, 0x00));
                // 130 data bytes give an LE of 133; the row is expected to show Data_Exch with 130
                // in column 7.
                Feed(form, Telegram(6, 2, 0x7D, new byte[130]));
                DataGridView table = Grid(form, "dataGridView2");
                Assert.Equal("SD3", Cell(table, 0, 1));
                // Column 2 shows the source, then the destination: SA 2, DA 5.
                Assert.Equal("2->5", Cell(table, 0, 2));
                Assert.Equal("DPV1_Read", Cell(table, 1, 4));
                Assert.Equal("DPV1_Idle", Cell(table, 2, 4));
                Assert.Equal("Data_Exch", Cell(table, 3, 4));
                Assert.Equal("130", Cell(table, 3, 7));
            }
        }
    }
}
