namespace ProfibusViewer
{
    partial class Form3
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
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            // textBox1
            //
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Multiline = true;
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Text = "使用步骤:\r\n\r\n"
                + "1. 选择设备: 选择嗅探器所在的串口 (设备 -> 选择设备, 或工具栏\"选择设备\")。\r\n"
                + "2. 设置波特率: 在工具栏选择总线波特率后点击\"设置波特率\"; 点击\"重设波特率\"可重新选择。\r\n"
                + "3. 打开硬件, 然后开始记录: 报文按顺序显示在记录表中, 错误帧以红色标出。\r\n"
                + "4. 站点图: 主站为紫红色, 从站为青色, 掉线站点为黄色; 点击站点显示其信息。\r\n"
                + "5. 点击记录表或视图表中的一行, 下方显示数据和帧数据, 左侧显示报文的详细信息。\r\n"
                + "6. 过滤: \"设置记录过滤条件\"决定记录哪些报文; \"设置视图过滤条件\"或\"刷新视图\"决定视图表显示哪些记录。\r\n"
                + "7. 记录文件: 记录可保存为 Data 目录下的 .MRD 文件, 并可重新打开。\r\n"
                + "8. 设备 -> 最大记录帧数: 设置最多记录多少帧。\r\n"
                + "9. 退出前请先停止记录并关闭硬件。\r\n";
            //
            // Form3
            //
            this.ClientSize = new System.Drawing.Size(560, 300);
            this.Controls.Add(this.textBox1);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "使用帮助";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox textBox1;
    }
}
