using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ProfibusViewer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProfibusViewer.Tests
{
    /// Drives Form1 as a user does: its controls, handlers and private state by reflection.
    public static class Driver
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static Form1 Open()
        {
            Form1 form = new Form1();
            form.Show();
            return form;
        }

        public static T Get<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        public static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);

        public static void Click(Form1 form, string item) => Get<ToolStripItem>(form, item).PerformClick();

        /// Runs `act` on the first shown form of type T (a modal dialog opened by the next call) once it is up.
        public static void WhenShown<T>(Action<T> act, Func<T, bool> match = null) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                if (dialog == null)
                    return;
                timer.Stop();
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        /// Accepts the next message box and hands back its text, or null if none was shown.
        public static Func<string> CatchMessage()
        {
            string text = null;
            WhenShown<Form>(box =>
            {
                text = (string)box.GetType().GetField("msgbox_text", Any).GetValue(box);
                box.Close();
            }, f => f.GetType().Name == "MessageBoxForm");
            return () => text;
        }

        /// Types `path` into the next open or save file dialog and accepts it.
        public static void ChooseFile(string path)
        {
            WhenShown<Form>(form =>
            {
                object dialog = form.GetType().GetField("owner", Any).GetValue(form);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dialog)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(dialog)).PerformClick();
            }, f => f.GetType().Name == "DialogForm");
        }

        /// Picks a port in the device dialog (Form8) as if it were listed with this hardware ID.
        public static void ChooseDevice(Form1 form, string port, string hardwareId)
        {
            WhenShown<Form8>(dialog =>
            {
                ListView ports = Get<ListView>(dialog, "listView1");
                ports.Items.Add(new ListViewItem(new[] { port, hardwareId })).Selected = true;
                Get<Button>(dialog, "button1").PerformClick();
            });
            Click(form, "toolStripButton9");
        }

        /// Starts a recording with the record button, choosing a plain COM port first if no device is chosen.
        public static void Record(Form1 form)
        {
            if (!Get<ToolStripItem>(form, "toolStripButton2").Enabled)
                ChooseDevice(form, "/dev/ttyS7", "非VCP端口");
            Click(form, "toolStripButton2");
        }

        /// Lets the form's timers run until `done` holds, for at most five seconds.
        public static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 250 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        // Master 2 asks slave 5 for its status, sets its parameters and exchanges data with slave 6.
        public static readonly byte[] StatusReq = Telegram(5, 2, 0x49);
        public static readonly byte[] StatusRsp = Telegram(2, 5, 0x00);
        public static readonly byte[] SetPrmReq = Telegram(0x85, 0x82, 0x5D, 0x3D, 0x3E, 0x88, 0x01, 0x02, 0x0B, 0x12, 0x34, 0x00);
        public static readonly byte[] DataReq = Telegram(6, 2, 0x7D, 0x01, 0x02, 0x03);
        public static readonly byte[] DataRsp = Telegram(2, 6, 0x08, 0xAA, 0xBB);

        /// A PROFIBUS telegram: SD1 (no data) or SD2 (with data), with its FCS.
        public static byte[] Telegram(byte da, byte sa, byte fc, params byte[] data)
        {
            byte[] body = new byte[] { da, sa, fc }.Concat(data).ToArray();
            byte fcs = (byte)body.Sum(b => b);
            byte[] head = data.Length == 0 ? new byte[] { 0x10 } : new byte[] { 0x68, (byte)body.Length, (byte)body.Length, 0x68 };
            return head.Concat(body).Concat(new byte[] { fcs, 0x16 }).ToArray();
        }

        /// Hands bytes to the parser as timer1 does with what it read from the port.
        public static void Feed(Form1 form, byte[] bytes) => form.SimpleParseDPFrame(bytes, (ushort)bytes.Length);

        public static DataGridView Grid(Form1 form, string name) => Get<DataGridView>(form, name);

        public static string Cell(DataGridView grid, int row, int column) => grid.Rows[row].Cells[column].Value.ToString();
    }
}
