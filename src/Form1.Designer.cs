namespace ProfibusViewer
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.打开记录文ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.保存记录文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.退出程序ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设备ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.选择设备ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.过滤ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设置记录过滤条件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设置视图过滤条件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.帮助ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.使用帮助ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.使用说明ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关于ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton9 = new System.Windows.Forms.ToolStripButton();
            this.toolStripComboBox1 = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton11 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton10 = new System.Windows.Forms.ToolStripButton();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.richTextBox3 = new System.Windows.Forms.RichTextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.dataGridView2 = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridView3 = new System.Windows.Forms.DataGridView();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.richTextBox5 = new System.Windows.Forms.RichTextBox();
            this.richTextBox2 = new System.Windows.Forms.RichTextBox();
            this.richTextBox4 = new System.Windows.Forms.RichTextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel7 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel8 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel6 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel10 = new System.Windows.Forms.ToolStripStatusLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.文件ToolStripMenuItem, this.设备ToolStripMenuItem, this.过滤ToolStripMenuItem, this.帮助ToolStripMenuItem});
            this.文件ToolStripMenuItem.Text = "文件";
            this.文件ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.打开记录文ToolStripMenuItem, this.保存记录文件ToolStripMenuItem, this.退出程序ToolStripMenuItem});
            this.打开记录文ToolStripMenuItem.Text = "打开记录文件";
            this.打开记录文ToolStripMenuItem.Click += new System.EventHandler(this.打开记录文ToolStripMenuItem_Click);
            this.保存记录文件ToolStripMenuItem.Text = "保存记录文件";
            this.保存记录文件ToolStripMenuItem.Enabled = false;
            this.保存记录文件ToolStripMenuItem.Click += new System.EventHandler(this.保存记录文件ToolStripMenuItem_Click);
            this.退出程序ToolStripMenuItem.Text = "退出程序";
            this.退出程序ToolStripMenuItem.Click += new System.EventHandler(this.退出程序ToolStripMenuItem_Click);
            this.设备ToolStripMenuItem.Text = "设备";
            this.设备ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.选择设备ToolStripMenuItem, this.toolStripMenuItem2});
            this.选择设备ToolStripMenuItem.Text = "选择设备";
            this.选择设备ToolStripMenuItem.Click += new System.EventHandler(this.选择设备ToolStripMenuItem_Click);
            this.toolStripMenuItem2.Text = "最大记录帧数";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            this.过滤ToolStripMenuItem.Text = "过滤";
            this.过滤ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.设置记录过滤条件ToolStripMenuItem, this.设置视图过滤条件ToolStripMenuItem});
            this.设置记录过滤条件ToolStripMenuItem.Text = "设置记录过滤条件";
            this.设置记录过滤条件ToolStripMenuItem.Click += new System.EventHandler(this.设置记录过滤条件ToolStripMenuItem_Click);
            this.设置视图过滤条件ToolStripMenuItem.Text = "设置视图过滤条件";
            this.设置视图过滤条件ToolStripMenuItem.Click += new System.EventHandler(this.设置视图过滤条件ToolStripMenuItem_Click);
            this.帮助ToolStripMenuItem.Text = "帮助";
            this.帮助ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.使用帮助ToolStripMenuItem, this.使用说明ToolStripMenuItem, this.关于ToolStripMenuItem});
            this.使用帮助ToolStripMenuItem.Text = "使用帮助";
            this.使用帮助ToolStripMenuItem.Click += new System.EventHandler(this.使用帮助ToolStripMenuItem_Click);
            this.使用说明ToolStripMenuItem.Text = "使用说明";
            this.使用说明ToolStripMenuItem.Click += new System.EventHandler(this.使用说明ToolStripMenuItem_Click);
            this.关于ToolStripMenuItem.Text = "关于";
            this.关于ToolStripMenuItem.Click += new System.EventHandler(this.关于ToolStripMenuItem_Click);
            //
            // toolStrip1
            //
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton9, this.toolStripComboBox1, this.toolStripButton7, this.toolStripButton1,
            this.toolStripButton2, this.toolStripButton6, this.toolStripButton8, this.toolStripButton11, this.toolStripButton10});
            this.toolStripButton9.Text = "选择设备";
            this.toolStripButton9.Click += new System.EventHandler(this.toolStripButton9_Click);
            this.toolStripComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBox1.Items.AddRange(new object[] {
            "3M", "1.5M", "500k", "187.5k", "93.75k", "45.45k", "19.2k", "9.6k"});
            this.toolStripButton7.Text = "设置波特率";
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            this.toolStripButton1.Text = "打开硬件";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            this.toolStripButton2.Text = "开始记录";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            this.toolStripButton6.Text = "打开记录文件";
            this.toolStripButton6.Click += new System.EventHandler(this.toolStripButton6_Click);
            this.toolStripButton8.Text = "保存记录文件";
            this.toolStripButton8.Enabled = false;
            this.toolStripButton8.Click += new System.EventHandler(this.toolStripButton8_Click);
            this.toolStripButton11.Text = "刷新视图";
            this.toolStripButton11.Click += new System.EventHandler(this.toolStripButton11_Click);
            this.toolStripButton10.Text = "删除前10行记录";
            this.toolStripButton10.Click += new System.EventHandler(this.toolStripButton10_Click_1);
            //
            // dataGridView1: 站点图
            //
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.ColumnCount = 10;
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.Location = new System.Drawing.Point(5, 60);
            this.dataGridView1.Size = new System.Drawing.Size(305, 278);
            this.dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellClick);
            for (int i = 0; i < 10; i++)
            {
                this.dataGridView1.Columns[i].Width = 30;
            }
            //
            // richTextBox3, textBox2
            //
            this.richTextBox3.Location = new System.Drawing.Point(5, 343);
            this.richTextBox3.Size = new System.Drawing.Size(305, 30);
            this.richTextBox3.ReadOnly = true;
            this.textBox2.Location = new System.Drawing.Point(5, 378);
            this.textBox2.Size = new System.Drawing.Size(305, 300);
            this.textBox2.Multiline = true;
            this.textBox2.ReadOnly = true;
            this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            //
            // dataGridView2: 记录表, dataGridView3: 视图表
            //
            this.dataGridView2.Location = new System.Drawing.Point(315, 60);
            this.dataGridView2.Size = new System.Drawing.Size(880, 280);
            this.dataGridView2.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGridView2.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView2_CellClick);
            this.dataGridView3.Location = new System.Drawing.Point(315, 395);
            this.dataGridView3.Size = new System.Drawing.Size(880, 230);
            this.dataGridView3.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView3_CellClick);
            string[] astrColumns = { "序号", "帧类型", "地址", "服务", "报文类型", "Req/Rsp", "SAPs", "数据长度", "数据", "帧长", "帧数据" };
            foreach (System.Windows.Forms.DataGridView cTable in new System.Windows.Forms.DataGridView[] { this.dataGridView2, this.dataGridView3 })
            {
                cTable.AllowUserToAddRows = false;
                cTable.ReadOnly = true;
                cTable.RowHeadersVisible = false;
                cTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
                cTable.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                foreach (string strColumn in astrColumns)
                {
                    cTable.Columns.Add(strColumn, strColumn);
                }
                cTable.Columns[8].Width = 160;
                cTable.Columns[10].Width = 200;
            }
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem, this.saveToolStripMenuItem});
            this.openToolStripMenuItem.Text = "打开记录文件";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            this.saveToolStripMenuItem.Text = "保存记录文件";
            this.saveToolStripMenuItem.Enabled = false;
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            //
            // richTextBox1/5: 记录行的数据/帧数据, richTextBox2/4: 视图行的数据/帧数据
            //
            this.richTextBox1.Location = new System.Drawing.Point(315, 345);
            this.richTextBox5.Location = new System.Drawing.Point(757, 345);
            this.richTextBox2.Location = new System.Drawing.Point(315, 630);
            this.richTextBox4.Location = new System.Drawing.Point(757, 630);
            foreach (System.Windows.Forms.RichTextBox cBox in new System.Windows.Forms.RichTextBox[] { this.richTextBox1, this.richTextBox5, this.richTextBox2, this.richTextBox4 })
            {
                cBox.Size = new System.Drawing.Size(438, 45);
                cBox.ReadOnly = true;
            }
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel7, this.toolStripStatusLabel8, this.toolStripStatusLabel6, this.toolStripStatusLabel10});
            this.toolStripStatusLabel7.Text = "记录帧数:";
            this.toolStripStatusLabel8.Text = "0";
            this.toolStripStatusLabel6.Text = "缓冲区使用率: 0%";
            this.toolStripStatusLabel10.Text = "support@vendor.example";
            this.toolStripStatusLabel10.IsLink = true;
            this.toolStripStatusLabel10.Click += new System.EventHandler(this.toolStripStatusLabel10_Click);
            //
            // linkLabel1, pictureBox1
            //
            this.linkLabel1.Text = "www.vendor.example";
            this.linkLabel1.Location = new System.Drawing.Point(5, 685);
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            this.pictureBox1.Location = new System.Drawing.Point(190, 683);
            this.pictureBox1.Size = new System.Drawing.Size(120, 20);
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click_1);
            //
            // timer2: 活动表刷新
            //
            this.timer2.Enabled = true;
            this.timer2.Interval = 1000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            //
            // timer1: 读取串口
            //
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            //
            // Form1
            //
            this.ClientSize = new System.Drawing.Size(1200, 735);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.richTextBox3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.dataGridView2);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.richTextBox5);
            this.Controls.Add(this.dataGridView3);
            this.Controls.Add(this.richTextBox2);
            this.Controls.Add(this.richTextBox4);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.statusStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Text = "ProfiViewerCOM";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 打开记录文ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 保存记录文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 退出程序ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设备ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 选择设备ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem 过滤ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设置记录过滤条件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设置视图过滤条件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 帮助ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 使用帮助ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 使用说明ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 关于ToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton9;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBox1;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton6;
        private System.Windows.Forms.ToolStripButton toolStripButton8;
        private System.Windows.Forms.ToolStripButton toolStripButton11;
        private System.Windows.Forms.ToolStripButton toolStripButton10;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.RichTextBox richTextBox3;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.DataGridView dataGridView2;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.DataGridView dataGridView3;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.RichTextBox richTextBox5;
        private System.Windows.Forms.RichTextBox richTextBox2;
        private System.Windows.Forms.RichTextBox richTextBox4;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel7;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel8;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel6;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel10;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Timer timer1;
        private System.IO.Ports.SerialPort serialPort1;
    }
}
