using DalbeRio.Classes.Design;

namespace DalbeRio.Windows
{
    partial class UpdateAvailableForm
    {
        private System.ComponentModel.IContainer components = null;

        private SectionLabel lblHeading;
        private System.Windows.Forms.TextBox txtNotes;
        private RoundedPanel roundedPanel1;
        private RoundedPanel roundedPanel2;
        private RoundedButton btnLater;
        private RoundedButton btnDownload;
        private ThemedProgressBar progress;
        private System.Windows.Forms.Label lblProgress;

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
            roundedPanel1 = new RoundedPanel();
            lblHeading    = new SectionLabel();
            txtNotes      = new System.Windows.Forms.TextBox();
            roundedPanel2 = new RoundedPanel();
            lblProgress   = new System.Windows.Forms.Label();
            progress      = new ThemedProgressBar();
            btnLater      = new RoundedButton();
            btnDownload   = new RoundedButton();
            roundedPanel1.SuspendLayout();
            roundedPanel2.SuspendLayout();
            SuspendLayout();
            //
            // roundedPanel1
            //
            roundedPanel1.AccentColor = Theme.Accent;
            roundedPanel1.Controls.Add(lblHeading);
            roundedPanel1.Controls.Add(txtNotes);
            roundedPanel1.Location = new System.Drawing.Point(18, 16);
            roundedPanel1.Name     = "roundedPanel1";
            roundedPanel1.Size     = new System.Drawing.Size(524, 252);
            roundedPanel1.TabIndex = 0;
            //
            // lblHeading
            //
            lblHeading.Location = new System.Drawing.Point(22, 18);
            lblHeading.Name     = "lblHeading";
            lblHeading.Size     = new System.Drawing.Size(400, 20);
            lblHeading.TabIndex = 0;
            lblHeading.Text      = "Neuerungen";
            //
            // txtNotes
            //
            txtNotes.BackColor   = Theme.Card;
            txtNotes.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtNotes.Font        = Theme.Mono(9f);
            txtNotes.ForeColor   = Theme.LogText;
            txtNotes.Location    = new System.Drawing.Point(22, 50);
            txtNotes.Multiline   = true;
            txtNotes.Name        = "txtNotes";
            txtNotes.ReadOnly    = true;
            txtNotes.ScrollBars  = System.Windows.Forms.ScrollBars.Vertical;
            txtNotes.Size        = new System.Drawing.Size(480, 184);
            txtNotes.TabIndex    = 1;
            txtNotes.TabStop     = false;
            //
            // roundedPanel2
            //
            roundedPanel2.Controls.Add(lblProgress);
            roundedPanel2.Controls.Add(progress);
            roundedPanel2.Controls.Add(btnLater);
            roundedPanel2.Controls.Add(btnDownload);
            roundedPanel2.Location = new System.Drawing.Point(18, 284);
            roundedPanel2.Name     = "roundedPanel2";
            roundedPanel2.Size     = new System.Drawing.Size(524, 62);
            roundedPanel2.TabIndex = 1;
            //
            // lblProgress
            //
            lblProgress.AutoSize  = true;
            lblProgress.BackColor = System.Drawing.Color.Transparent;
            lblProgress.Font      = Theme.Ui(9f, System.Drawing.FontStyle.Regular);
            lblProgress.ForeColor = Theme.Muted;
            lblProgress.Location  = new System.Drawing.Point(22, 12);
            lblProgress.Name      = "lblProgress";
            lblProgress.Size      = new System.Drawing.Size(0, 15);
            lblProgress.TabIndex  = 3;
            lblProgress.Visible   = false;
            //
            // progress
            //
            progress.Location = new System.Drawing.Point(22, 36);
            progress.Name     = "progress";
            progress.Size     = new System.Drawing.Size(160, 8);
            progress.TabIndex = 2;
            progress.Visible  = false;
            //
            // btnLater
            //
            btnLater.Kind      = ButtonKind.Neutral;
            btnLater.Location  = new System.Drawing.Point(212, 11);
            btnLater.Name      = "btnLater";
            btnLater.Size      = new System.Drawing.Size(120, 40);
            btnLater.TabIndex  = 1;
            btnLater.Text      = "Jetzt nicht";
            btnLater.UseVisualStyleBackColor = false;
            btnLater.Click    += btnLater_Click;
            //
            // btnDownload
            //
            btnDownload.Kind      = ButtonKind.Primary;
            btnDownload.Location  = new System.Drawing.Point(342, 11);
            btnDownload.Name      = "btnDownload";
            btnDownload.Size      = new System.Drawing.Size(160, 40);
            btnDownload.TabIndex  = 0;
            btnDownload.Text      = "Jetzt installieren";
            btnDownload.UseVisualStyleBackColor = false;
            btnDownload.Click    += btnDownload_Click;
            //
            // UpdateAvailableForm
            //
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode       = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor           = Theme.Bg;
            ClientSize          = new System.Drawing.Size(560, 362);
            Controls.Add(roundedPanel1);
            Controls.Add(roundedPanel2);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox     = false;
            MinimizeBox     = false;
            Name            = "UpdateAvailableForm";
            ShowInTaskbar   = false;
            StartPosition   = System.Windows.Forms.FormStartPosition.CenterParent;
            Text            = "UpdateAvailableForm";
            Load           += UpdateAvailableForm_Load;
            roundedPanel1.ResumeLayout(false);
            roundedPanel1.PerformLayout();
            roundedPanel2.ResumeLayout(false);
            roundedPanel2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
