namespace AppAgent_Control
{
    partial class frm_Main
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Main));
            this.splitCtn_Main = new System.Windows.Forms.SplitContainer();
            this.grp_manualID = new System.Windows.Forms.GroupBox();
            this.rdiobtn_DipSwitch = new System.Windows.Forms.RadioButton();
            this.rdiobtn_System = new System.Windows.Forms.RadioButton();
            this.btn_Initial = new System.Windows.Forms.Button();
            this.btn_close = new System.Windows.Forms.Button();
            this.grp_BoardId = new System.Windows.Forms.GroupBox();
            this.cbbox_BoardID = new System.Windows.Forms.ComboBox();
            this.lb_Process = new System.Windows.Forms.Label();
            this.pgbar_process = new System.Windows.Forms.ProgressBar();
            this.btn_CmdSend = new System.Windows.Forms.Button();
            this.grp_Version = new System.Windows.Forms.GroupBox();
            this.tbox_BackupKerVer = new System.Windows.Forms.TextBox();
            this.tbox_AppAgentVer = new System.Windows.Forms.TextBox();
            this.lb_BackupKerVer = new System.Windows.Forms.Label();
            this.lb_AppAgent = new System.Windows.Forms.Label();
            this.grp_ControlFunction = new System.Windows.Forms.GroupBox();
            this.rdiobtn_Reboot = new System.Windows.Forms.RadioButton();
            this.rdiobtn_KillProcess = new System.Windows.Forms.RadioButton();
            this.rdiobtn_LoadDefault = new System.Windows.Forms.RadioButton();
            this.rdiobtn_RunDefault = new System.Windows.Forms.RadioButton();
            this.rdiobtn_RunBackup = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitCtn_Main)).BeginInit();
            this.splitCtn_Main.Panel1.SuspendLayout();
            this.splitCtn_Main.Panel2.SuspendLayout();
            this.splitCtn_Main.SuspendLayout();
            this.grp_manualID.SuspendLayout();
            this.grp_BoardId.SuspendLayout();
            this.grp_Version.SuspendLayout();
            this.grp_ControlFunction.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitCtn_Main
            // 
            this.splitCtn_Main.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitCtn_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitCtn_Main.IsSplitterFixed = true;
            this.splitCtn_Main.Location = new System.Drawing.Point(3, 3);
            this.splitCtn_Main.Name = "splitCtn_Main";
            // 
            // splitCtn_Main.Panel1
            // 
            this.splitCtn_Main.Panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.splitCtn_Main.Panel1.Controls.Add(this.grp_manualID);
            this.splitCtn_Main.Panel1.Controls.Add(this.btn_Initial);
            this.splitCtn_Main.Panel1.Controls.Add(this.btn_close);
            this.splitCtn_Main.Panel1.Controls.Add(this.grp_BoardId);
            // 
            // splitCtn_Main.Panel2
            // 
            this.splitCtn_Main.Panel2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.splitCtn_Main.Panel2.Controls.Add(this.lb_Process);
            this.splitCtn_Main.Panel2.Controls.Add(this.pgbar_process);
            this.splitCtn_Main.Panel2.Controls.Add(this.btn_CmdSend);
            this.splitCtn_Main.Panel2.Controls.Add(this.grp_Version);
            this.splitCtn_Main.Panel2.Controls.Add(this.grp_ControlFunction);
            this.splitCtn_Main.Size = new System.Drawing.Size(805, 475);
            this.splitCtn_Main.SplitterDistance = 242;
            this.splitCtn_Main.TabIndex = 0;
            // 
            // grp_manualID
            // 
            this.grp_manualID.Controls.Add(this.rdiobtn_DipSwitch);
            this.grp_manualID.Controls.Add(this.rdiobtn_System);
            this.grp_manualID.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.grp_manualID.Location = new System.Drawing.Point(13, 13);
            this.grp_manualID.Name = "grp_manualID";
            this.grp_manualID.Size = new System.Drawing.Size(207, 67);
            this.grp_manualID.TabIndex = 9;
            this.grp_manualID.TabStop = false;
            this.grp_manualID.Text = "Board ID assign type";
            // 
            // rdiobtn_DipSwitch
            // 
            this.rdiobtn_DipSwitch.AutoSize = true;
            this.rdiobtn_DipSwitch.Location = new System.Drawing.Point(94, 26);
            this.rdiobtn_DipSwitch.Name = "rdiobtn_DipSwitch";
            this.rdiobtn_DipSwitch.Size = new System.Drawing.Size(95, 23);
            this.rdiobtn_DipSwitch.TabIndex = 2;
            this.rdiobtn_DipSwitch.TabStop = true;
            this.rdiobtn_DipSwitch.Text = "DIP switch";
            this.rdiobtn_DipSwitch.UseVisualStyleBackColor = true;
            // 
            // rdiobtn_System
            // 
            this.rdiobtn_System.AutoSize = true;
            this.rdiobtn_System.Location = new System.Drawing.Point(15, 26);
            this.rdiobtn_System.Name = "rdiobtn_System";
            this.rdiobtn_System.Size = new System.Drawing.Size(73, 23);
            this.rdiobtn_System.TabIndex = 1;
            this.rdiobtn_System.TabStop = true;
            this.rdiobtn_System.Text = "System";
            this.rdiobtn_System.UseVisualStyleBackColor = true;
            // 
            // btn_Initial
            // 
            this.btn_Initial.Font = new System.Drawing.Font("Calibri", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_Initial.Location = new System.Drawing.Point(13, 306);
            this.btn_Initial.Name = "btn_Initial";
            this.btn_Initial.Size = new System.Drawing.Size(207, 62);
            this.btn_Initial.TabIndex = 8;
            this.btn_Initial.Text = "INITIAL";
            this.btn_Initial.UseVisualStyleBackColor = true;
            this.btn_Initial.Click += new System.EventHandler(this.btn_Initial_Click);
            // 
            // btn_close
            // 
            this.btn_close.Font = new System.Drawing.Font("Calibri", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_close.Location = new System.Drawing.Point(13, 396);
            this.btn_close.Name = "btn_close";
            this.btn_close.Size = new System.Drawing.Size(207, 62);
            this.btn_close.TabIndex = 7;
            this.btn_close.Text = "CLOSE";
            this.btn_close.UseVisualStyleBackColor = true;
            this.btn_close.Click += new System.EventHandler(this.btn_close_Click);
            // 
            // grp_BoardId
            // 
            this.grp_BoardId.Controls.Add(this.cbbox_BoardID);
            this.grp_BoardId.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.grp_BoardId.Location = new System.Drawing.Point(13, 86);
            this.grp_BoardId.Name = "grp_BoardId";
            this.grp_BoardId.Size = new System.Drawing.Size(207, 192);
            this.grp_BoardId.TabIndex = 6;
            this.grp_BoardId.TabStop = false;
            this.grp_BoardId.Text = "Board ID Select";
            // 
            // cbbox_BoardID
            // 
            this.cbbox_BoardID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbox_BoardID.FormattingEnabled = true;
            this.cbbox_BoardID.Location = new System.Drawing.Point(15, 35);
            this.cbbox_BoardID.Name = "cbbox_BoardID";
            this.cbbox_BoardID.Size = new System.Drawing.Size(171, 27);
            this.cbbox_BoardID.TabIndex = 0;
            this.cbbox_BoardID.SelectedIndexChanged += new System.EventHandler(this.cbbox_BoardID_SelectedIndexChanged);
            // 
            // lb_Process
            // 
            this.lb_Process.AutoSize = true;
            this.lb_Process.Location = new System.Drawing.Point(13, 398);
            this.lb_Process.Name = "lb_Process";
            this.lb_Process.Size = new System.Drawing.Size(0, 19);
            this.lb_Process.TabIndex = 11;
            // 
            // pgbar_process
            // 
            this.pgbar_process.Location = new System.Drawing.Point(17, 420);
            this.pgbar_process.Name = "pgbar_process";
            this.pgbar_process.Size = new System.Drawing.Size(526, 38);
            this.pgbar_process.TabIndex = 10;
            // 
            // btn_CmdSend
            // 
            this.btn_CmdSend.Font = new System.Drawing.Font("Calibri", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_CmdSend.Location = new System.Drawing.Point(17, 306);
            this.btn_CmdSend.Name = "btn_CmdSend";
            this.btn_CmdSend.Size = new System.Drawing.Size(526, 57);
            this.btn_CmdSend.TabIndex = 9;
            this.btn_CmdSend.Text = "Command Execute";
            this.btn_CmdSend.UseVisualStyleBackColor = true;
            this.btn_CmdSend.Click += new System.EventHandler(this.btn_CmdSend_Click);
            // 
            // grp_Version
            // 
            this.grp_Version.BackColor = System.Drawing.SystemColors.ControlLight;
            this.grp_Version.Controls.Add(this.tbox_BackupKerVer);
            this.grp_Version.Controls.Add(this.tbox_AppAgentVer);
            this.grp_Version.Controls.Add(this.lb_BackupKerVer);
            this.grp_Version.Controls.Add(this.lb_AppAgent);
            this.grp_Version.Location = new System.Drawing.Point(17, 13);
            this.grp_Version.Name = "grp_Version";
            this.grp_Version.Size = new System.Drawing.Size(526, 132);
            this.grp_Version.TabIndex = 1;
            this.grp_Version.TabStop = false;
            this.grp_Version.Text = "Version information";
            // 
            // tbox_BackupKerVer
            // 
            this.tbox_BackupKerVer.BackColor = System.Drawing.SystemColors.InfoText;
            this.tbox_BackupKerVer.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbox_BackupKerVer.ForeColor = System.Drawing.Color.Lime;
            this.tbox_BackupKerVer.Location = new System.Drawing.Point(296, 73);
            this.tbox_BackupKerVer.Name = "tbox_BackupKerVer";
            this.tbox_BackupKerVer.ReadOnly = true;
            this.tbox_BackupKerVer.Size = new System.Drawing.Size(141, 31);
            this.tbox_BackupKerVer.TabIndex = 1;
            this.tbox_BackupKerVer.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbox_AppAgentVer
            // 
            this.tbox_AppAgentVer.BackColor = System.Drawing.SystemColors.InfoText;
            this.tbox_AppAgentVer.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbox_AppAgentVer.ForeColor = System.Drawing.Color.Lime;
            this.tbox_AppAgentVer.Location = new System.Drawing.Point(73, 73);
            this.tbox_AppAgentVer.Name = "tbox_AppAgentVer";
            this.tbox_AppAgentVer.ReadOnly = true;
            this.tbox_AppAgentVer.Size = new System.Drawing.Size(141, 31);
            this.tbox_AppAgentVer.TabIndex = 1;
            this.tbox_AppAgentVer.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lb_BackupKerVer
            // 
            this.lb_BackupKerVer.AutoSize = true;
            this.lb_BackupKerVer.Location = new System.Drawing.Point(292, 48);
            this.lb_BackupKerVer.Name = "lb_BackupKerVer";
            this.lb_BackupKerVer.Size = new System.Drawing.Size(150, 19);
            this.lb_BackupKerVer.TabIndex = 0;
            this.lb_BackupKerVer.Text = "Backup kernel version";
            // 
            // lb_AppAgent
            // 
            this.lb_AppAgent.AutoSize = true;
            this.lb_AppAgent.Location = new System.Drawing.Point(81, 48);
            this.lb_AppAgent.Name = "lb_AppAgent";
            this.lb_AppAgent.Size = new System.Drawing.Size(124, 19);
            this.lb_AppAgent.TabIndex = 0;
            this.lb_AppAgent.Text = "AppAgent Version";
            this.lb_AppAgent.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lb_AppAgent_MouseDoubleClick);
            // 
            // grp_ControlFunction
            // 
            this.grp_ControlFunction.BackColor = System.Drawing.SystemColors.ControlLight;
            this.grp_ControlFunction.Controls.Add(this.rdiobtn_Reboot);
            this.grp_ControlFunction.Controls.Add(this.rdiobtn_KillProcess);
            this.grp_ControlFunction.Controls.Add(this.rdiobtn_LoadDefault);
            this.grp_ControlFunction.Controls.Add(this.rdiobtn_RunDefault);
            this.grp_ControlFunction.Controls.Add(this.rdiobtn_RunBackup);
            this.grp_ControlFunction.Location = new System.Drawing.Point(17, 157);
            this.grp_ControlFunction.Name = "grp_ControlFunction";
            this.grp_ControlFunction.Size = new System.Drawing.Size(526, 132);
            this.grp_ControlFunction.TabIndex = 0;
            this.grp_ControlFunction.TabStop = false;
            this.grp_ControlFunction.Text = "Control Function Assign";
            // 
            // rdiobtn_Reboot
            // 
            this.rdiobtn_Reboot.AutoSize = true;
            this.rdiobtn_Reboot.Location = new System.Drawing.Point(184, 85);
            this.rdiobtn_Reboot.Name = "rdiobtn_Reboot";
            this.rdiobtn_Reboot.Size = new System.Drawing.Size(73, 23);
            this.rdiobtn_Reboot.TabIndex = 4;
            this.rdiobtn_Reboot.TabStop = true;
            this.rdiobtn_Reboot.Text = "Reboot";
            this.rdiobtn_Reboot.UseVisualStyleBackColor = true;
            // 
            // rdiobtn_KillProcess
            // 
            this.rdiobtn_KillProcess.AutoSize = true;
            this.rdiobtn_KillProcess.Location = new System.Drawing.Point(16, 85);
            this.rdiobtn_KillProcess.Name = "rdiobtn_KillProcess";
            this.rdiobtn_KillProcess.Size = new System.Drawing.Size(121, 23);
            this.rdiobtn_KillProcess.TabIndex = 3;
            this.rdiobtn_KillProcess.TabStop = true;
            this.rdiobtn_KillProcess.Text = "Kill all process";
            this.rdiobtn_KillProcess.UseVisualStyleBackColor = true;
            // 
            // rdiobtn_LoadDefault
            // 
            this.rdiobtn_LoadDefault.AutoSize = true;
            this.rdiobtn_LoadDefault.Location = new System.Drawing.Point(354, 29);
            this.rdiobtn_LoadDefault.Name = "rdiobtn_LoadDefault";
            this.rdiobtn_LoadDefault.Size = new System.Drawing.Size(155, 42);
            this.rdiobtn_LoadDefault.TabIndex = 2;
            this.rdiobtn_LoadDefault.TabStop = true;
            this.rdiobtn_LoadDefault.Text = "Load default kernel \r\nfrom flash";
            this.rdiobtn_LoadDefault.UseVisualStyleBackColor = true;
            // 
            // rdiobtn_RunDefault
            // 
            this.rdiobtn_RunDefault.AutoSize = true;
            this.rdiobtn_RunDefault.Location = new System.Drawing.Point(184, 39);
            this.rdiobtn_RunDefault.Name = "rdiobtn_RunDefault";
            this.rdiobtn_RunDefault.Size = new System.Drawing.Size(145, 23);
            this.rdiobtn_RunDefault.TabIndex = 1;
            this.rdiobtn_RunDefault.TabStop = true;
            this.rdiobtn_RunDefault.Text = "Run default kernel";
            this.rdiobtn_RunDefault.UseVisualStyleBackColor = true;
            // 
            // rdiobtn_RunBackup
            // 
            this.rdiobtn_RunBackup.AutoSize = true;
            this.rdiobtn_RunBackup.Location = new System.Drawing.Point(16, 39);
            this.rdiobtn_RunBackup.Name = "rdiobtn_RunBackup";
            this.rdiobtn_RunBackup.Size = new System.Drawing.Size(145, 23);
            this.rdiobtn_RunBackup.TabIndex = 0;
            this.rdiobtn_RunBackup.TabStop = true;
            this.rdiobtn_RunBackup.Text = "Run backup kernel";
            this.rdiobtn_RunBackup.UseVisualStyleBackColor = true;
            // 
            // frm_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(811, 481);
            this.Controls.Add(this.splitCtn_Main);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_Main";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "PCIe-833x Kernel Control Program";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frm_Main_FormClosing);
            this.splitCtn_Main.Panel1.ResumeLayout(false);
            this.splitCtn_Main.Panel2.ResumeLayout(false);
            this.splitCtn_Main.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitCtn_Main)).EndInit();
            this.splitCtn_Main.ResumeLayout(false);
            this.grp_manualID.ResumeLayout(false);
            this.grp_manualID.PerformLayout();
            this.grp_BoardId.ResumeLayout(false);
            this.grp_Version.ResumeLayout(false);
            this.grp_Version.PerformLayout();
            this.grp_ControlFunction.ResumeLayout(false);
            this.grp_ControlFunction.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitCtn_Main;
        private System.Windows.Forms.Button btn_Initial;
        private System.Windows.Forms.Button btn_close;
        private System.Windows.Forms.GroupBox grp_BoardId;
        private System.Windows.Forms.ComboBox cbbox_BoardID;
        private System.Windows.Forms.GroupBox grp_Version;
        private System.Windows.Forms.Label lb_BackupKerVer;
        private System.Windows.Forms.Label lb_AppAgent;
        private System.Windows.Forms.GroupBox grp_ControlFunction;
        private System.Windows.Forms.RadioButton rdiobtn_RunBackup;
        private System.Windows.Forms.TextBox tbox_BackupKerVer;
        private System.Windows.Forms.TextBox tbox_AppAgentVer;
        private System.Windows.Forms.RadioButton rdiobtn_Reboot;
        private System.Windows.Forms.RadioButton rdiobtn_KillProcess;
        private System.Windows.Forms.RadioButton rdiobtn_LoadDefault;
        private System.Windows.Forms.RadioButton rdiobtn_RunDefault;
        private System.Windows.Forms.ProgressBar pgbar_process;
        private System.Windows.Forms.Button btn_CmdSend;
        private System.Windows.Forms.Label lb_Process;
        private System.Windows.Forms.GroupBox grp_manualID;
        private System.Windows.Forms.RadioButton rdiobtn_DipSwitch;
        private System.Windows.Forms.RadioButton rdiobtn_System;
    }
}
