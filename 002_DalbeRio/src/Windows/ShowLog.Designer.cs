namespace DalbeRio.Windows
{
    partial class ShowLog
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

        private void InitializeComponent()
        {
            roundedPanel2 = new RoundedPanel();
            logViewer1 = new LamaControls.LogViewer();
            label1 = new System.Windows.Forms.Label();
            roundedPanel1 = new RoundedPanel();
            CHB_Error = new ThemedCheckBox();
            CHB_Warn = new ThemedCheckBox();
            CHB_Info = new ThemedCheckBox();
            RBTN_Close = new RoundedButton();
            roundedPanel2.SuspendLayout();
            roundedPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // roundedPanel2
            // 
            roundedPanel2.BackColor = DalbeRio.Classes.Design.Theme.LogBg;
            roundedPanel2.Controls.Add(logViewer1);
            roundedPanel2.Location = new System.Drawing.Point(18, 16);
            roundedPanel2.Name = "roundedPanel2";
            roundedPanel2.Size = new System.Drawing.Size(764, 312);
            roundedPanel2.TabIndex = 1;
            // 
            // logViewer1
            // 
            logViewer1.Location = new System.Drawing.Point(16, 14);
            logViewer1.Name = "logViewer1";
            logViewer1.Size = new System.Drawing.Size(732, 284);
            logViewer1.TabIndex = 1;
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.Color.Transparent;
            label1.Font = DalbeRio.Classes.Design.Theme.Ui(9F);
            label1.ForeColor = DalbeRio.Classes.Design.Theme.Muted;
            label1.Location = new System.Drawing.Point(18, 336);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(764, 22);
            label1.TabIndex = 0;
            label1.Text = "Tip: Rechtsklick auf eine Zeile kopiert in die Zwischenablage";
            label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // roundedPanel1
            // 
            roundedPanel1.Controls.Add(CHB_Error);
            roundedPanel1.Controls.Add(CHB_Warn);
            roundedPanel1.Controls.Add(CHB_Info);
            roundedPanel1.Controls.Add(RBTN_Close);
            roundedPanel1.Location = new System.Drawing.Point(18, 366);
            roundedPanel1.Name = "roundedPanel1";
            roundedPanel1.Size = new System.Drawing.Size(764, 64);
            roundedPanel1.TabIndex = 0;
            // 
            // CHB_Error
            // 
            CHB_Error.BoxColor = DalbeRio.Classes.Design.Theme.Danger;
            CHB_Error.Checked = true;
            CHB_Error.CheckState = System.Windows.Forms.CheckState.Checked;
            CHB_Error.ForeColor = DalbeRio.Classes.Design.Theme.DangerText;
            CHB_Error.Location = new System.Drawing.Point(22, 22);
            CHB_Error.Name = "CHB_Error";
            CHB_Error.Size = new System.Drawing.Size(80, 20);
            CHB_Error.TabIndex = 35;
            CHB_Error.Text = "ERROR";
            CHB_Error.CheckedChanged += chkError_CheckedChanged;
            // 
            // CHB_Warn
            // 
            CHB_Warn.BoxColor = DalbeRio.Classes.Design.Theme.Warn;
            CHB_Warn.Checked = true;
            CHB_Warn.CheckState = System.Windows.Forms.CheckState.Checked;
            CHB_Warn.ForeColor = DalbeRio.Classes.Design.Theme.Warn;
            CHB_Warn.Location = new System.Drawing.Point(118, 22);
            CHB_Warn.Name = "CHB_Warn";
            CHB_Warn.Size = new System.Drawing.Size(80, 20);
            CHB_Warn.TabIndex = 36;
            CHB_Warn.Text = "WARN";
            CHB_Warn.CheckedChanged += chkWarn_CheckedChanged;
            // 
            // CHB_Info
            // 
            CHB_Info.BoxColor = DalbeRio.Classes.Design.Theme.Accent;
            CHB_Info.Checked = true;
            CHB_Info.CheckState = System.Windows.Forms.CheckState.Checked;
            CHB_Info.ForeColor = DalbeRio.Classes.Design.Theme.AccentText;
            CHB_Info.Location = new System.Drawing.Point(206, 22);
            CHB_Info.Name = "CHB_Info";
            CHB_Info.Size = new System.Drawing.Size(80, 20);
            CHB_Info.TabIndex = 37;
            CHB_Info.Text = "INFO";
            CHB_Info.CheckedChanged += chkInfo_CheckedChanged;
            // 
            // RBTN_Close
            // 
            RBTN_Close.Kind = ButtonKind.Outline;
            RBTN_Close.Location = new System.Drawing.Point(618, 11);
            RBTN_Close.Name = "RBTN_Close";
            RBTN_Close.Size = new System.Drawing.Size(126, 42);
            RBTN_Close.TabIndex = 34;
            RBTN_Close.Text = "Schließen";
            RBTN_Close.UseVisualStyleBackColor = false;
            RBTN_Close.Click += RBTN_Close_Click;
            // 
            // ShowLog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = DalbeRio.Classes.Design.Theme.Bg;
            ClientSize = new System.Drawing.Size(800, 446);
            Controls.Add(roundedPanel2);
            Controls.Add(label1);
            Controls.Add(roundedPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ShowLog";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "ShowLog";
            Load += ShowLog_Load;
            roundedPanel2.ResumeLayout(false);
            roundedPanel1.ResumeLayout(false);
            roundedPanel1.PerformLayout();
            ResumeLayout(false);
        }

        private RoundedPanel roundedPanel1;
        private RoundedButton RBTN_Close;
        private RoundedPanel roundedPanel2;
        private LamaControls.LogViewer logViewer1;
        private ThemedCheckBox CHB_Info;
        private ThemedCheckBox CHB_Warn;
        private ThemedCheckBox CHB_Error;
        private System.Windows.Forms.Label label1;
    }
}
