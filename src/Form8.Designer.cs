namespace ProfibusViewer
{
    partial class Form8
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // listView1: 串口及其硬件ID
            //
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.MultiSelect = false;
            this.listView1.Columns.Add("串口", 120);
            this.listView1.Columns.Add("硬件ID", 330);
            this.listView1.Location = new System.Drawing.Point(10, 10);
            this.listView1.Size = new System.Drawing.Size(460, 180);
            //
            // label1, textBox1: 密码
            //
            this.label1.Text = "密码:";
            this.label1.Location = new System.Drawing.Point(10, 203);
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.textBox1.Location = new System.Drawing.Point(60, 200);
            this.textBox1.Size = new System.Drawing.Size(200, 20);
            this.textBox1.UseSystemPasswordChar = true;
            //
            // button1, button2
            //
            this.button1.Text = "确定";
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(300, 198);
            this.button2.Text = "取消";
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(390, 198);
            //
            // Form8
            //
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(480, 235);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择设备";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
    }
}
