namespace ProfibusViewer
{
    partial class Form2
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
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // flowLayoutPanel1: 每个过滤标志一个复选框, 标签为对应的帧类型或报文类型
            //
            string[,] astrFlags = {
                { "bSD1_Checked", "SD1" }, { "bSD2_Checked", "SD2" }, { "bSD3_Checked", "SD3" },
                { "bTK_Checked", "令牌帧" }, { "bSA_Checked", "短确认" }, { "bStatusReq_Checked", "FDL_Status 请求" },
                { "bStatusRsp_Checked", "FDL_Status 响应" }, { "bCorruptedF_Checked", "错误帧" }, { "bUserData_Checked", "有用户数据" },
                { "bNoUserData_Checked", "无用户数据" }, { "bBrodcastM_Checked", "广播报文" }, { "bAnyDPV0_Checked", "全部DPV0报文" },
                { "bGetDiag_Checked", "Get_Diag" }, { "bSetPrm_Checked", "Set_Prm" }, { "bChkCfg_Checked", "Chk_Cfg" },
                { "bDataExch_Checked", "Data_Exch" }, { "bGlbControl_Checked", "Glb_Ctrl" }, { "bSetSlaveAddr_Checked", "Set_SlaveAddr" },
                { "bRdInput_Checked", "Rd_InP" }, { "bRdOutput_Checked", "Rd_OutP" }, { "bAnyDPV1_Checked", "全部DPV1报文" },
                { "bInitiate_Checked", "DPV1_Initiate" }, { "bAbort_Checked", "DPV1_Abort" }, { "bRead_Checked", "DPV1_Read" },
                { "bWrite_Checked", "DPV1_Write" }, { "bDatatransport_Checked", "DPV1_Transport" }, { "bIdle_Checked", "DPV1_Idle" },
                { "bRS_Checked", "DPV1_RM" }, { "bPoll_Checked", "DPV1_Poll" }, { "bAlarmSap_Checked", "DPV1_Alarm_Ack" },
                { "bAllStations_Checked", "全部站点" } };
            this.aCheckBoxes = new System.Windows.Forms.CheckBox[astrFlags.GetLength(0)];
            for (int i = 0; i < this.aCheckBoxes.Length; i++)
            {
                this.aCheckBoxes[i] = new System.Windows.Forms.CheckBox();
                this.aCheckBoxes[i].Text = astrFlags[i, 1];
                this.aCheckBoxes[i].Tag = typeof(CPROFIBUS_FILTER).GetField(astrFlags[i, 0]);
                this.aCheckBoxes[i].Width = 140;
                this.flowLayoutPanel1.Controls.Add(this.aCheckBoxes[i]);
            }
            this.flowLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(450, 400);
            //
            // checkedListBox1: 站点 0..126
            //
            for (int i = 0; i < 127; i++)
            {
                this.checkedListBox1.Items.Add(i);
            }
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Location = new System.Drawing.Point(470, 10);
            this.checkedListBox1.Size = new System.Drawing.Size(110, 400);
            //
            // button1, button2
            //
            this.button1.Text = "确定";
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(400, 420);
            this.button2.Text = "取消";
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(500, 420);
            //
            // Form2
            //
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(590, 455);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "过滤条件";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form2_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.CheckBox[] aCheckBoxes;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
    }
}
