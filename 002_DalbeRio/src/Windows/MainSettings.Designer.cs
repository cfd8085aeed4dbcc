using DalbeRio.Classes.Design;

namespace DalbeRio.Windows
{
    partial class MainSettings
    {
        private System.ComponentModel.IContainer? components = null;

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
            components = new System.ComponentModel.Container();
            CARD_Left = new RoundedPanel();
            label1 = new SectionLabel();
            RBTN_SetGameFolder = new RoundedButton();
            label6 = new System.Windows.Forms.Label();
            TXB_GameFolderPath = new System.Windows.Forms.TextBox();
            CMB_GameChannel = new ThemedComboBox();
            RBTN_SetLauncherFolder = new RoundedButton();
            label2 = new System.Windows.Forms.Label();
            TXB_LauncherPath = new System.Windows.Forms.TextBox();
            RBTN_SetBackupFolder = new RoundedButton();
            label3 = new System.Windows.Forms.Label();
            TXT_BackupFolder = new System.Windows.Forms.TextBox();
            CHK_StartGameGlass = new ThemedCheckBox();
            CHK_StartVoiceAttack = new ThemedCheckBox();
            CARD_Right = new RoundedPanel();
            label12 = new SectionLabel();
            CHK_SwitchGameGlass = new ThemedCheckBox();
            TXB_GameGlassPath = new System.Windows.Forms.TextBox();
            RBTN_SetupGameGlass = new RoundedButton();
            CHK_SwitchVoiceAttack = new ThemedCheckBox();
            TXB_VoiceAttackPath = new System.Windows.Forms.TextBox();
            RBTN_SetupVoiceAttack = new RoundedButton();
            LBL_UpdateChannel = new System.Windows.Forms.Label();
            CMB_UpdateChannel = new ThemedComboBox();
            CHK_WriteLogfile = new ThemedCheckBox();
            CHB_HintsEnabled = new ThemedCheckBox();
            roundedPanel3 = new RoundedPanel();
            label24 = new SectionLabel();
            RTB_SettingsHelpText = new System.Windows.Forms.RichTextBox();
            PGB_GameGlassInstall = new System.Windows.Forms.ProgressBar();
            RBTN_SaveClose = new RoundedButton();
            TTP_Settings = new System.Windows.Forms.ToolTip(components);
            CARD_Left.SuspendLayout();
            CARD_Right.SuspendLayout();
            roundedPanel3.SuspendLayout();
            SuspendLayout();
            // 
            // CARD_Left
            // 
            CARD_Left.AccentColor = Theme.Accent;
            CARD_Left.Controls.Add(label1);
            CARD_Left.Controls.Add(RBTN_SetGameFolder);
            CARD_Left.Controls.Add(label6);
            CARD_Left.Controls.Add(TXB_GameFolderPath);
            CARD_Left.Controls.Add(CMB_GameChannel);
            CARD_Left.Controls.Add(RBTN_SetLauncherFolder);
            CARD_Left.Controls.Add(label2);
            CARD_Left.Controls.Add(TXB_LauncherPath);
            CARD_Left.Controls.Add(RBTN_SetBackupFolder);
            CARD_Left.Controls.Add(label3);
            CARD_Left.Controls.Add(TXT_BackupFolder);
            CARD_Left.Controls.Add(CHK_StartGameGlass);
            CARD_Left.Controls.Add(CHK_StartVoiceAttack);
            CARD_Left.Location = new System.Drawing.Point(18, 18);
            CARD_Left.Name = "CARD_Left";
            CARD_Left.Size = new System.Drawing.Size(413, 340);
            CARD_Left.TabIndex = 0;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(22, 18);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(300, 20);
            label1.TabIndex = 0;
            label1.Text = "Einstellungen";
            // 
            // RBTN_SetGameFolder
            // 
            RBTN_SetGameFolder.Location = new System.Drawing.Point(22, 54);
            RBTN_SetGameFolder.Name = "RBTN_SetGameFolder";
            RBTN_SetGameFolder.Size = new System.Drawing.Size(44, 44);
            RBTN_SetGameFolder.TabIndex = 1;
            RBTN_SetGameFolder.Text = "Set";
            RBTN_SetGameFolder.UseVisualStyleBackColor = false;
            RBTN_SetGameFolder.Click += RBTN_SetGameFolder_Click;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.BackColor = System.Drawing.Color.Transparent;
            label6.Font = Theme.Ui(9f, System.Drawing.FontStyle.Regular);
            label6.ForeColor = Theme.Muted;
            label6.Location = new System.Drawing.Point(78, 56);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(103, 19);
            label6.TabIndex = 2;
            label6.Text = "Spielverzeichnis";
            // 
            // TXB_GameFolderPath
            // 
            TXB_GameFolderPath.BackColor = Theme.Card;
            TXB_GameFolderPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            TXB_GameFolderPath.Font = Theme.Mono(9f);
            TXB_GameFolderPath.ForeColor = Theme.Text;
            TXB_GameFolderPath.Location = new System.Drawing.Point(78, 78);
            TXB_GameFolderPath.Name = "TXB_GameFolderPath";
            TXB_GameFolderPath.ReadOnly = true;
            TXB_GameFolderPath.Size = new System.Drawing.Size(240, 18);
            TXB_GameFolderPath.TabIndex = 3;
            // 
            // CMB_GameChannel
            // 
            CMB_GameChannel.Items.AddRange(new object[] { "LIVE", "PTU" });
            CMB_GameChannel.Location = new System.Drawing.Point(332, 62);
            CMB_GameChannel.Name = "CMB_GameChannel";
            CMB_GameChannel.Size = new System.Drawing.Size(60, 28);
            CMB_GameChannel.TabIndex = 4;
            CMB_GameChannel.SelectedIndexChanged += CMB_GameChannel_SelectedIndexChanged;
            // 
            // RBTN_SetLauncherFolder
            // 
            RBTN_SetLauncherFolder.Location = new System.Drawing.Point(22, 116);
            RBTN_SetLauncherFolder.Name = "RBTN_SetLauncherFolder";
            RBTN_SetLauncherFolder.Size = new System.Drawing.Size(44, 44);
            RBTN_SetLauncherFolder.TabIndex = 5;
            RBTN_SetLauncherFolder.Text = "Set";
            RBTN_SetLauncherFolder.UseVisualStyleBackColor = false;
            RBTN_SetLauncherFolder.Click += RBTN_SetLauncherFolder_Click;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.Color.Transparent;
            label2.Font = Theme.Ui(9f, System.Drawing.FontStyle.Regular);
            label2.ForeColor = Theme.Muted;
            label2.Location = new System.Drawing.Point(78, 118);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(65, 19);
            label2.TabIndex = 6;
            label2.Text = "Launcher";
            // 
            // TXB_LauncherPath
            // 
            TXB_LauncherPath.BackColor = Theme.Card;
            TXB_LauncherPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            TXB_LauncherPath.Font = Theme.Mono(9f);
            TXB_LauncherPath.ForeColor = Theme.Text;
            TXB_LauncherPath.Location = new System.Drawing.Point(78, 140);
            TXB_LauncherPath.Name = "TXB_LauncherPath";
            TXB_LauncherPath.ReadOnly = true;
            TXB_LauncherPath.Size = new System.Drawing.Size(316, 18);
            TXB_LauncherPath.TabIndex = 7;
            TXB_LauncherPath.MouseEnter += TXB_LauncherPath_MouseEnter;
            // 
            // RBTN_SetBackupFolder
            // 
            RBTN_SetBackupFolder.Location = new System.Drawing.Point(22, 178);
            RBTN_SetBackupFolder.Name = "RBTN_SetBackupFolder";
            RBTN_SetBackupFolder.Size = new System.Drawing.Size(44, 44);
            RBTN_SetBackupFolder.TabIndex = 8;
            RBTN_SetBackupFolder.Text = "Set";
            RBTN_SetBackupFolder.UseVisualStyleBackColor = false;
            RBTN_SetBackupFolder.Click += RBTN_SetBackupFolder_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = System.Drawing.Color.Transparent;
            label3.Font = Theme.Ui(9f, System.Drawing.FontStyle.Regular);
            label3.ForeColor = Theme.Muted;
            label3.Location = new System.Drawing.Point(78, 180);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(124, 19);
            label3.TabIndex = 9;
            label3.Text = "Backup Verzeichnis";
            // 
            // TXT_BackupFolder
            // 
            TXT_BackupFolder.BackColor = Theme.Card;
            TXT_BackupFolder.BorderStyle = System.Windows.Forms.BorderStyle.None;
            TXT_BackupFolder.Font = Theme.Mono(9f);
            TXT_BackupFolder.ForeColor = Theme.Text;
            TXT_BackupFolder.Location = new System.Drawing.Point(78, 202);
            TXT_BackupFolder.Name = "TXT_BackupFolder";
            TXT_BackupFolder.ReadOnly = true;
            TXT_BackupFolder.Size = new System.Drawing.Size(316, 18);
            TXT_BackupFolder.TabIndex = 10;
            // 
            // CHK_StartGameGlass
            // 
            CHK_StartGameGlass.Location = new System.Drawing.Point(22, 272);
            CHK_StartGameGlass.Name = "CHK_StartGameGlass";
            CHK_StartGameGlass.Size = new System.Drawing.Size(369, 20);
            CHK_StartGameGlass.TabIndex = 11;
            CHK_StartGameGlass.Text = "Start GameGlass mit Launcher";
            CHK_StartGameGlass.CheckedChanged += CHK_StartGameGlass_CheckedChanged;
            // 
            // CHK_StartVoiceAttack
            // 
            CHK_StartVoiceAttack.Enabled = false;
            CHK_StartVoiceAttack.Location = new System.Drawing.Point(22, 302);
            CHK_StartVoiceAttack.Name = "CHK_StartVoiceAttack";
            CHK_StartVoiceAttack.Size = new System.Drawing.Size(369, 20);
            CHK_StartVoiceAttack.TabIndex = 12;
            CHK_StartVoiceAttack.Text = "Start VoiceAttack mit Launcher";
            CHK_StartVoiceAttack.CheckedChanged += CHK_StartVoiceAttack_CheckedChanged;
            // 
            // CARD_Right
            // 
            CARD_Right.AccentColor = Theme.Accent;
            CARD_Right.Controls.Add(label12);
            CARD_Right.Controls.Add(CHK_SwitchGameGlass);
            CARD_Right.Controls.Add(TXB_GameGlassPath);
            CARD_Right.Controls.Add(RBTN_SetupGameGlass);
            CARD_Right.Controls.Add(CHK_SwitchVoiceAttack);
            CARD_Right.Controls.Add(TXB_VoiceAttackPath);
            CARD_Right.Controls.Add(RBTN_SetupVoiceAttack);
            CARD_Right.Controls.Add(LBL_UpdateChannel);
            CARD_Right.Controls.Add(CMB_UpdateChannel);
            CARD_Right.Controls.Add(CHK_WriteLogfile);
            CARD_Right.Controls.Add(CHB_HintsEnabled);
            CARD_Right.Location = new System.Drawing.Point(449, 18);
            CARD_Right.Name = "CARD_Right";
            CARD_Right.Size = new System.Drawing.Size(413, 340);
            CARD_Right.TabIndex = 1;
            // 
            // label12
            // 
            label12.Location = new System.Drawing.Point(22, 18);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(300, 20);
            label12.TabIndex = 0;
            label12.Text = "Anwendungen";
            // 
            // CHK_SwitchGameGlass
            // 
            CHK_SwitchGameGlass.Location = new System.Drawing.Point(22, 56);
            CHK_SwitchGameGlass.Name = "CHK_SwitchGameGlass";
            CHK_SwitchGameGlass.Size = new System.Drawing.Size(200, 20);
            CHK_SwitchGameGlass.TabIndex = 1;
            CHK_SwitchGameGlass.Text = "GameGlass";
            CHK_SwitchGameGlass.CheckedChanged += CHK_SwitchGameGlass_CheckedChanged;
            // 
            // TXB_GameGlassPath
            // 
            TXB_GameGlassPath.BackColor = Theme.Card;
            TXB_GameGlassPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            TXB_GameGlassPath.Enabled = false;
            TXB_GameGlassPath.Font = Theme.Mono(9f);
            TXB_GameGlassPath.ForeColor = Theme.Dim;
            TXB_GameGlassPath.Location = new System.Drawing.Point(22, 84);
            TXB_GameGlassPath.Name = "TXB_GameGlassPath";
            TXB_GameGlassPath.ReadOnly = true;
            TXB_GameGlassPath.Size = new System.Drawing.Size(270, 18);
            TXB_GameGlassPath.TabIndex = 2;
            // 
            // RBTN_SetupGameGlass
            // 
            RBTN_SetupGameGlass.Location = new System.Drawing.Point(306, 54);
            RBTN_SetupGameGlass.Name = "RBTN_SetupGameGlass";
            RBTN_SetupGameGlass.Size = new System.Drawing.Size(86, 44);
            RBTN_SetupGameGlass.TabIndex = 3;
            RBTN_SetupGameGlass.Text = "Setup";
            RBTN_SetupGameGlass.UseVisualStyleBackColor = false;
            RBTN_SetupGameGlass.Click += RBTN_SetupGameGlass_Click;
            // 
            // CHK_SwitchVoiceAttack
            // 
            CHK_SwitchVoiceAttack.Enabled = false;
            CHK_SwitchVoiceAttack.Location = new System.Drawing.Point(22, 126);
            CHK_SwitchVoiceAttack.Name = "CHK_SwitchVoiceAttack";
            CHK_SwitchVoiceAttack.Size = new System.Drawing.Size(200, 20);
            CHK_SwitchVoiceAttack.TabIndex = 4;
            CHK_SwitchVoiceAttack.Text = "VoiceAttack";
            CHK_SwitchVoiceAttack.CheckedChanged += CHK_SwitchVoiceAttack_CheckedChanged;
            // 
            // TXB_VoiceAttackPath
            // 
            TXB_VoiceAttackPath.BackColor = Theme.Card;
            TXB_VoiceAttackPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            TXB_VoiceAttackPath.Enabled = false;
            TXB_VoiceAttackPath.Font = Theme.Mono(9f);
            TXB_VoiceAttackPath.ForeColor = Theme.Dim;
            TXB_VoiceAttackPath.Location = new System.Drawing.Point(22, 154);
            TXB_VoiceAttackPath.Name = "TXB_VoiceAttackPath";
            TXB_VoiceAttackPath.ReadOnly = true;
            TXB_VoiceAttackPath.Size = new System.Drawing.Size(270, 18);
            TXB_VoiceAttackPath.TabIndex = 5;
            // 
            // RBTN_SetupVoiceAttack
            // 
            RBTN_SetupVoiceAttack.Enabled = false;
            RBTN_SetupVoiceAttack.Location = new System.Drawing.Point(306, 124);
            RBTN_SetupVoiceAttack.Name = "RBTN_SetupVoiceAttack";
            RBTN_SetupVoiceAttack.Size = new System.Drawing.Size(86, 44);
            RBTN_SetupVoiceAttack.TabIndex = 6;
            RBTN_SetupVoiceAttack.Text = "Setup";
            RBTN_SetupVoiceAttack.UseVisualStyleBackColor = false;
            RBTN_SetupVoiceAttack.Click += RBTN_SetupVoiceAttack_Click;
            // 
            // LBL_UpdateChannel
            // 
            LBL_UpdateChannel.AutoSize = true;
            LBL_UpdateChannel.BackColor = System.Drawing.Color.Transparent;
            LBL_UpdateChannel.Font = Theme.Ui(9.75f, System.Drawing.FontStyle.Regular);
            LBL_UpdateChannel.ForeColor = Theme.Muted;
            LBL_UpdateChannel.Location = new System.Drawing.Point(22, 262);
            LBL_UpdateChannel.Name = "LBL_UpdateChannel";
            LBL_UpdateChannel.Size = new System.Drawing.Size(96, 19);
            LBL_UpdateChannel.TabIndex = 7;
            LBL_UpdateChannel.Text = "Update-Kanal:";
            // 
            // CMB_UpdateChannel
            // 
            CMB_UpdateChannel.Items.AddRange(new object[] { "Release", "Beta" });
            CMB_UpdateChannel.Location = new System.Drawing.Point(148, 258);
            CMB_UpdateChannel.Name = "CMB_UpdateChannel";
            CMB_UpdateChannel.Size = new System.Drawing.Size(110, 28);
            CMB_UpdateChannel.TabIndex = 8;
            CMB_UpdateChannel.SelectedIndexChanged += CMB_UpdateChannel_SelectedIndexChanged;
            // 
            // CHK_WriteLogfile
            // 
            CHK_WriteLogfile.Location = new System.Drawing.Point(22, 302);
            CHK_WriteLogfile.Name = "CHK_WriteLogfile";
            CHK_WriteLogfile.Size = new System.Drawing.Size(170, 20);
            CHK_WriteLogfile.TabIndex = 9;
            CHK_WriteLogfile.Text = "Write log";
            CHK_WriteLogfile.CheckedChanged += CHK_WriteLogfile_CheckedChanged;
            // 
            // CHB_HintsEnabled
            // 
            CHB_HintsEnabled.Checked = true;
            CHB_HintsEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            CHB_HintsEnabled.Location = new System.Drawing.Point(210, 302);
            CHB_HintsEnabled.Name = "CHB_HintsEnabled";
            CHB_HintsEnabled.Size = new System.Drawing.Size(170, 20);
            CHB_HintsEnabled.TabIndex = 10;
            CHB_HintsEnabled.Text = "Hinweise aktiv";
            CHB_HintsEnabled.CheckedChanged += CHB_HintsEnabled_CheckedChanged;
            // 
            // roundedPanel3
            // 
            roundedPanel3.Controls.Add(label24);
            roundedPanel3.Controls.Add(RTB_SettingsHelpText);
            roundedPanel3.Controls.Add(PGB_GameGlassInstall);
            roundedPanel3.Location = new System.Drawing.Point(18, 374);
            roundedPanel3.Name = "roundedPanel3";
            roundedPanel3.Size = new System.Drawing.Size(844, 76);
            roundedPanel3.TabIndex = 2;
            // 
            // label24
            // 
            label24.Location = new System.Drawing.Point(20, 8);
            label24.Name = "label24";
            label24.Size = new System.Drawing.Size(200, 18);
            label24.TabIndex = 0;
            label24.Text = "Info";
            // 
            // RTB_SettingsHelpText
            // 
            RTB_SettingsHelpText.BackColor = Theme.Card;
            RTB_SettingsHelpText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            RTB_SettingsHelpText.Font = Theme.Mono(8.25f);
            RTB_SettingsHelpText.ForeColor = Theme.Muted;
            RTB_SettingsHelpText.Location = new System.Drawing.Point(20, 28);
            RTB_SettingsHelpText.Name = "RTB_SettingsHelpText";
            RTB_SettingsHelpText.ReadOnly = true;
            RTB_SettingsHelpText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            RTB_SettingsHelpText.Size = new System.Drawing.Size(804, 44);
            RTB_SettingsHelpText.TabIndex = 1;
            RTB_SettingsHelpText.Text = "";
            // 
            // PGB_GameGlassInstall
            // 
            PGB_GameGlassInstall.Location = new System.Drawing.Point(20, 64);
            PGB_GameGlassInstall.Name = "PGB_GameGlassInstall";
            PGB_GameGlassInstall.Size = new System.Drawing.Size(804, 8);
            PGB_GameGlassInstall.TabIndex = 2;
            PGB_GameGlassInstall.Visible = false;
            // 
            // RBTN_SaveClose
            // 
            RBTN_SaveClose.Kind = ButtonKind.Primary;
            RBTN_SaveClose.Location = new System.Drawing.Point(330, 466);
            RBTN_SaveClose.Name = "RBTN_SaveClose";
            RBTN_SaveClose.Size = new System.Drawing.Size(220, 44);
            RBTN_SaveClose.TabIndex = 3;
            RBTN_SaveClose.Text = "Speichern & Schließen";
            RBTN_SaveClose.UseVisualStyleBackColor = false;
            RBTN_SaveClose.Click += RBTN_SaveClose_Click;
            // 
            // TTP_Settings
            // 
            TTP_Settings.BackColor = Theme.Bar;
            TTP_Settings.ForeColor = Theme.Text;
            // 
            // MainSettings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = Theme.Bg;
            ClientSize = new System.Drawing.Size(880, 526);
            Controls.Add(CARD_Left);
            Controls.Add(CARD_Right);
            Controls.Add(roundedPanel3);
            Controls.Add(RBTN_SaveClose);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MainSettings";
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Settings";
            Load += MainSettings_Load;
            CARD_Left.ResumeLayout(false);
            CARD_Left.PerformLayout();
            CARD_Right.ResumeLayout(false);
            CARD_Right.PerformLayout();
            roundedPanel3.ResumeLayout(false);
            ResumeLayout(false);
        }

        private RoundedPanel CARD_Left;
        private RoundedPanel CARD_Right;
        private RoundedPanel roundedPanel3;
        private SectionLabel label24;
        private SectionLabel label1;
        private SectionLabel label12;
        private RoundedButton RBTN_SetLauncherFolder;
        private RoundedButton RBTN_SetGameFolder;
        private ThemedCheckBox CHK_StartVoiceAttack;
        private ThemedCheckBox CHK_StartGameGlass;
        private System.Windows.Forms.TextBox TXB_LauncherPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TXB_GameFolderPath;
        private System.Windows.Forms.Label label6;
        private RoundedButton RBTN_SetupGameGlass;
        private RoundedButton RBTN_SetupVoiceAttack;
        private System.Windows.Forms.TextBox TXB_VoiceAttackPath;
        private System.Windows.Forms.TextBox TXB_GameGlassPath;
        private ThemedCheckBox CHK_SwitchVoiceAttack;
        private ThemedCheckBox CHK_SwitchGameGlass;
        private RoundedButton RBTN_SaveClose;
        private System.Windows.Forms.ToolTip TTP_Settings;
        private ThemedCheckBox CHK_WriteLogfile;
        private RoundedButton RBTN_SetBackupFolder;
        private System.Windows.Forms.TextBox TXT_BackupFolder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RichTextBox RTB_SettingsHelpText;
        private ThemedComboBox CMB_GameChannel;
        private ThemedCheckBox CHB_HintsEnabled;
        private System.Windows.Forms.ProgressBar PGB_GameGlassInstall;
        private System.Windows.Forms.Label LBL_UpdateChannel;
        private ThemedComboBox CMB_UpdateChannel;
    }
}
