/*
 * Checks for a newer release of the launcher and installs it from a Windows Forms dialog. On Load
 * the form reads the local exe's version, fetches remote update info, asks for the package size,
 * fills the labels and compares the versions. The Start button, or auto mode right after loading,
 * downloads the package with resume and verify into a temp path. It then runs the installer off
 * the UI thread and treats exit codes 0 and 5 as success. _loadedInfo carries the loaded info from
 * the load step to the Start and copy-hash handlers, and _cts links a running update to the Cancel
 * button.
 */
using System.Diagnostics;
using NLog;

namespace Updater
{
    public class MainForm : Form
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One shared client for the whole process, used here only for the HEAD request that reads
        /// the package size.
        /// </summary>
        private static readonly HttpClient Http = new();

        private readonly UpdaterCore _core;
        /// <summary>
        /// Created fresh for each download and install run; the Cancel button signals it.
        /// </summary>
        private CancellationTokenSource? _cts;
        /// <summary>
        /// Set by --auto: installs right after loading even when the remote version is not newer,
        /// then closes the form after success.
        /// </summary>
        private readonly bool _autoStart;
        /// <summary>
        /// Null until a load succeeds; while null, the Start click and auto mode do nothing.
        /// </summary>
        private UpdateInfo? _loadedInfo;

        private void ReportProgress(int p)
        {
            // Capped at 100, the bar's default maximum, because ProgressBar.Value throws for
            // values above Maximum.
            progressBar.Value = Math.Min(100, p);
            lblProgress.Text = $"{p} %";
        }

        public MainForm(bool autoStart = false)
        {
            // The controls must exist before the constructor assigns their properties below.
            InitializeComponent();

            _core = new UpdaterCore();

            // Initialer Zustand, bis Remote-Info geladen wurde.
            progressBar.Style = ProgressBarStyle.Blocks;
            lblStatus.Text = "Lade Versionsinformationen…";
            btnStartUpdate.Enabled = false;
            _autoStart = autoStart;

            // Log-Detail verstecken bis Nutzer Details aufklappt
            txtLog.Visible = false;

            // Beim Laden des Formulars Updateinfo laden (async)
            Load += MainForm_Load;

            // Sicherstellen, dass das Fenster beim ersten Anzeigen in den Vordergrund kommt
            Shown += (s, e) => { Activate(); BringToFront(); };
        }

        private async void MainForm_Load(object? sender, EventArgs e)
        {
            // Auto mode checks _loadedInfo rather than the returned flag, so any successful load
            // triggers the install.
            await LoadAndShowInfoAsync();

            // --auto: Download und Installation direkt nach dem Laden starten
            if (_autoStart && _loadedInfo != null)
            {
                await RunDownloadAndInstallAsync(_loadedInfo);
            }
        }

        private async Task<bool> LoadAndShowInfoAsync()
        {
            try
            {
                // Lokale Version der Launcher-Exe lesen
                var localExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UpdateSettings.ExecutableName);
                // If the exe is missing or has no product version, a placeholder text is shown; it
                // fails Version.TryParse below, so no update is reported as available.
                var localVersion = File.Exists(localExePath)
                    ? FileVersionInfo.GetVersionInfo(localExePath).ProductVersion ?? "—"
                    : "nicht gefunden";

                UpdateStatus("Prüfe auf neue Version…");
                // This one 15-second timeout covers both the info request and the HEAD request.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(15));
                var info = await _core.LoadUpdateInfoAsync(UpdateSettings.UpdateInfoUrl, cts.Token);
                if (info == null)
                {
                    UpdateStatus("Updateinfo nicht erreichbar.");
                    lblVersionInfo.Text = $"Lokal: {localVersion}  →  Server: —";
                    return false;
                }
                _loadedInfo = info;

                // Dateigröße per HEAD abrufen (Fallback: leer)
                string sizeText = "—";
                // Any failure here, including the timeout, leaves the size as "—" without aborting
                // the load.
                try
                {
                    using var req = new HttpRequestMessage(HttpMethod.Head, info.Url);
                    using var resp = await Http.SendAsync(req, cts.Token);
                    // Matches only a non-null length above zero and binds it to cl; 5,242,880
                    // bytes / 1,048,576 gives "5.0 MB".
                    if (resp.Content.Headers.ContentLength is > 0 and var cl)
                        sizeText = $"{cl / 1_048_576.0:F1} MB";
                }
                catch { /* Größe optional */ }

                lblVersionInfo.Text = $"Lokal: {localVersion}  →  Neu: {info.Version}";
                lblRemoteVersion.Text = $"Remote-Version: {info.Version}";
                lblChannel.Text = "Release-Kanal: stable";
                lblSize.Text = $"Paketgröße: {sizeText}";
                // Shows at most the first 16 characters of the hash; if it is null, the label ends
                // in just "…".
                lblRemoteHash.Text = $"SHA256: {info.Sha256?.Substring(0, Math.Min(16, info.Sha256?.Length ?? 0))}…";

                // Pre-releases (-beta, -rc usw.) und Build-Metadaten (+gitsha) ignorieren,
                // damit z.B. "0.6.0-beta-2" in v0.6.1 nicht "neuer" gilt
                var remoteCmp = info.Version?.Split('-')[0].Split('+')[0] ?? "";
                // For example, "1.4.2-rc1+abc" becomes "1.4.2". A null remote version becomes "",
                // which then fails to parse.
                var localCmp  = localVersion.Split('-')[0].Split('+')[0];
                // The result is true only when both sides parse as Version and the remote is
                // strictly greater, so local "0.6.0" and remote "0.6.1-beta" give true, and equal
                // versions give false.
                bool updateAvailable = Version.TryParse(remoteCmp, out var remote)
                                    && Version.TryParse(localCmp,  out var local)
                                    && remote > local;

                Logger.Info("Versionsvergleich – lokal: {0} → bereinigt: {1} | online: {2} → bereinigt: {3} | updateAvailable: {4}",
                    localVersion, localCmp, info.Version, remoteCmp, updateAvailable);

                // In auto mode the button is enabled even without a newer version, matching the
                // forced install in MainForm_Load.
                if (updateAvailable || _autoStart)
                {
                    UpdateStatus(updateAvailable ? $"Version {info.Version} verfügbar." : $"Update wird installiert (Version {info.Version}).");
                    btnStartUpdate.Enabled = true;
                }
                else
                {
                    UpdateStatus("Keine neuere Version verfügbar.");
                }
                return updateAvailable;
            }
            catch (Exception ex)
            {
                // Also catches the cancellation raised when the 15-second timeout expires.
                UpdateStatus("Fehler beim Laden der Updateinfo.");
                Logger.Error(ex, "LoadAndShowInfoAsync fehlgeschlagen");
                return false;
            }
        }

        private async void btnStartUpdate_Click(object? sender, EventArgs e)
        {
            if (_loadedInfo == null) return;
            await RunDownloadAndInstallAsync(_loadedInfo);
        }

        private async Task RunDownloadAndInstallAsync(UpdateInfo info)
        {
            // Start stays disabled for the whole run, and the finally block re-enables it whatever
            // the outcome.
            btnStartUpdate.Enabled = false;
            btnCancel.Enabled = true;
            _cts = new CancellationTokenSource();
            try
            {
                UpdateStatus("Starte Download…");

                // Progress callback
                var progress = new Progress<int>(p =>
                {
                    progressBar.Value = Math.Min(100, p);
                    lblProgress.Text = $"{p} %";
                });

                // Download mit Resume/Verify
                var (success, error) = await _core.DownloadWithResumeAndVerifyAsync(info, UpdateSettings.TempDownloadPath, progress, _cts.Token);
                // On a failed download the run ends with the returned error text; the finally
                // block still restores the buttons.
                if (!success)
                {
                    UpdateStatus($"Download fehlgeschlagen: {error}");
                    return;
                }

                // Installer starten
                UpdateStatus("Installer starten…");
                // Waits for up to ten minutes on the thread pool, so the window keeps repainting
                // while the installer runs.
                int installerExitCode = await Task.Run(() => InstallerRunner.RunInstallerAndWait(UpdateSettings.TempDownloadPath, UpdateSettings.InstallerArguments, TimeSpan.FromMinutes(10)));
                Logger.Info("Installer exit code {0}", installerExitCode);

                // Inno-Exit-Codes: 0 = Erfolg, 5 = erfolgreich aber Neustart unterdrückt (/NORESTART).
                if (installerExitCode == 0 || installerExitCode == 5)
                {
                    if (installerExitCode == 5)
                        Logger.Info("Installer: Neustart erforderlich aber unterdrückt (Exit-Code 5) – Installation erfolgreich.");
                    UpdateStatus("Update erfolgreich abgeschlossen.");
                    // In auto mode the form waits two seconds so the success message stays
                    // visible, then closes.
                    if (_autoStart)
                    {
                        await Task.Delay(2000);
                        Invoke(new Action(() => Close()));
                    }
                }
                else
                {
                    UpdateStatus($"Installer fehlgeschlagen (Exit-Code {installerExitCode}).");
                    Logger.Error("Installer exit code {0}", installerExitCode);
                }
            }
            catch (OperationCanceledException)
            {
                // Reached when the cancellation token passed to the download is signalled.
                UpdateStatus("Abgebrochen.");
                Logger.Info("Update abgebrochen durch Nutzer");
            }
            catch (Exception ex)
            {
                UpdateStatus($"Fehler: {ex.Message}");
                Logger.Error(ex, "Unbehandelter Fehler im Updateprozess");
            }
            finally
            {
                btnStartUpdate.Enabled = true;
                btnCancel.Enabled = false;
                // Only the download call receives this token; the installer step gets none.
                _cts?.Dispose();
            }
        }

        private void btnCancel_Click(object? sender, EventArgs e)
        {
            // Only signals the token; the running step stops once it observes the cancellation.
            _cts?.Cancel();
            UpdateStatus("Abbruch angefordert...");
        }

        private void UpdateStatus(string text)
        {
            // Lets background code call this method; the label and log box are then updated
            // through Invoke on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { lblStatus.Text = text; txtLog.AppendText(text + "\r\n"); }));
            }
            else
            {
                lblStatus.Text = text;
                txtLog.AppendText(text + "\r\n");
            }
            // Written to the NLog log once, from the calling thread, in both branches.
            Logger.Info(text);
        }

        // ─── UI-Ereignishandler ─────────

        private void btnDetails_Click(object? sender, EventArgs e)
        {
            var visible = !txtLog.Visible;
            txtLog.Visible = visible;
            btnDetails.Text = visible ? "Details ausblenden ▲" : "Details einblenden ▼";
        }

        private void btnCopyHash_Click(object? sender, EventArgs e)
        {
            var hash = _loadedInfo?.Sha256;
            // Copies nothing when no info is loaded or the hash is empty.
            if (hash is { Length: > 0 })
                Clipboard.SetText(hash);
        }

        private void btnClose_Click(object? sender, EventArgs e)
        {
            Logger.Info("Updater geschlossen durch Nutzer");
            Close();
        }

        // ─── Designer ─────────

        private System.ComponentModel.IContainer? components = null;
        private Button btnStartUpdate = null!;
        private Button btnCancel = null!;
        private Button btnCopyHash = null!;
        private Button btnDetails = null!;
        private Button btnRestartLater = null!;
        private Button btnClose = null!;
        private ProgressBar progressBar = null!;
        private Label lblStatus = null!;
        private Label lblProgress = null!;
        private GroupBox grpInfo = null!;
        private Label lblRemoteVersion = null!;
        private Label lblChannel = null!;
        private Label lblSize = null!;
        private Label lblRemoteHash = null!;
        private TextBox txtLog = null!;
        private PictureBox picIcon = null!;
        private Label lblTitle = null!;
        private Label lblVersionInfo = null!;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout: creates every control, places it at a fixed size and connects the
        /// Click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            btnStartUpdate = new Button();
            btnCancel = new Button();
            btnCopyHash = new Button();
            btnDetails = new Button();
            btnRestartLater = new Button();
            btnClose = new Button();
            progressBar = new ProgressBar();
            lblStatus = new Label();
            lblProgress = new Label();
            grpInfo = new GroupBox();
            lblRemoteVersion = new Label();
            lblChannel = new Label();
            lblSize = new Label();
            lblRemoteHash = new Label();
            txtLog = new TextBox();
            picIcon = new PictureBox();
            lblTitle = new Label();
            lblVersionInfo = new Label();
            grpInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picIcon).BeginInit();
            SuspendLayout();
            //
            // btnStartUpdate
            //
            btnStartUpdate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnStartUpdate.Location = new Point(350, 170);
            btnStartUpdate.Name = "btnStartUpdate";
            btnStartUpdate.Size = new Size(110, 32);
            btnStartUpdate.TabIndex = 3;
            btnStartUpdate.Text = "Start Update";
            btnStartUpdate.UseVisualStyleBackColor = true;
            btnStartUpdate.Click += btnStartUpdate_Click;
            //
            // btnCancel
            //
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.Location = new Point(470, 170);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(110, 32);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Abbrechen";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            //
            // btnCopyHash
            //
            btnCopyHash.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCopyHash.Location = new Point(590, 170);
            btnCopyHash.Name = "btnCopyHash";
            btnCopyHash.Size = new Size(110, 32);
            btnCopyHash.TabIndex = 5;
            btnCopyHash.Text = "Hash kopieren";
            btnCopyHash.UseVisualStyleBackColor = true;
            btnCopyHash.Click += btnCopyHash_Click;
            //
            // btnDetails
            //
            btnDetails.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDetails.Location = new Point(14, 360);
            btnDetails.Name = "btnDetails";
            btnDetails.Size = new Size(140, 28);
            btnDetails.TabIndex = 7;
            btnDetails.Text = "Details einblenden ▼";
            btnDetails.UseVisualStyleBackColor = true;
            btnDetails.Click += btnDetails_Click;
            //
            // btnRestartLater
            //
            btnRestartLater.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRestartLater.Location = new Point(480, 360);
            btnRestartLater.Name = "btnRestartLater";
            btnRestartLater.Size = new Size(110, 28);
            btnRestartLater.TabIndex = 8;
            btnRestartLater.Text = "Neustart später";
            btnRestartLater.UseVisualStyleBackColor = true;
            //
            // btnClose
            //
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.Location = new Point(590, 360);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(110, 28);
            btnClose.TabIndex = 9;
            btnClose.Text = "Schließen";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            //
            // progressBar
            //
            progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            progressBar.Location = new Point(350, 110);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(350, 24);
            progressBar.Style = ProgressBarStyle.Continuous;
            progressBar.TabIndex = 2;
            //
            // lblStatus
            //
            lblStatus.AutoSize = true;
            lblStatus.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblStatus.Location = new Point(14, 70);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(83, 15);
            lblStatus.TabIndex = 3;
            lblStatus.Text = "Status: Bereit";
            //
            // lblProgress
            //
            lblProgress.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblProgress.AutoSize = true;
            lblProgress.Location = new Point(350, 140);
            lblProgress.Name = "lblProgress";
            lblProgress.Size = new Size(97, 15);
            lblProgress.TabIndex = 4;
            lblProgress.Text = "0%   0 MB / 0 MB";
            //
            // grpInfo
            //
            grpInfo.Controls.Add(lblRemoteVersion);
            grpInfo.Controls.Add(lblChannel);
            grpInfo.Controls.Add(lblSize);
            grpInfo.Controls.Add(lblRemoteHash);
            grpInfo.Location = new Point(14, 95);
            grpInfo.Name = "grpInfo";
            grpInfo.Size = new Size(320, 120);
            grpInfo.TabIndex = 1;
            grpInfo.TabStop = false;
            grpInfo.Text = "Update Info";
            //
            // lblRemoteVersion
            //
            lblRemoteVersion.AutoSize = true;
            lblRemoteVersion.Location = new Point(12, 22);
            lblRemoteVersion.Name = "lblRemoteVersion";
            lblRemoteVersion.Size = new Size(109, 15);
            lblRemoteVersion.TabIndex = 0;
            lblRemoteVersion.Text = "Remote-Version: —";
            //
            // lblChannel
            //
            lblChannel.AutoSize = true;
            lblChannel.Location = new Point(12, 45);
            lblChannel.Name = "lblChannel";
            lblChannel.Size = new Size(98, 15);
            lblChannel.TabIndex = 1;
            lblChannel.Text = "Release-Kanal: —";
            //
            // lblSize
            //
            lblSize.AutoSize = true;
            lblSize.Location = new Point(12, 68);
            lblSize.Name = "lblSize";
            lblSize.Size = new Size(85, 15);
            lblSize.TabIndex = 2;
            lblSize.Text = "Paketgröße: —";
            //
            // lblRemoteHash
            //
            lblRemoteHash.AutoSize = true;
            lblRemoteHash.Location = new Point(12, 91);
            lblRemoteHash.Name = "lblRemoteHash";
            lblRemoteHash.Size = new Size(142, 15);
            lblRemoteHash.TabIndex = 3;
            lblRemoteHash.Text = "Remote-Hash: a3f4...9b2c";
            //
            // txtLog
            //
            txtLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtLog.Location = new Point(14, 230);
            txtLog.Multiline = true;
            txtLog.Name = "txtLog";
            txtLog.ReadOnly = true;
            txtLog.ScrollBars = ScrollBars.Vertical;
            txtLog.Size = new Size(686, 120);
            txtLog.TabIndex = 6;
            txtLog.Text = "Log (letzte Zeilen):\r\n";
            //
            // picIcon
            //
            picIcon.BackgroundImageLayout = ImageLayout.None;
            picIcon.Image = Updater.Properties.Resources.favicon;
            picIcon.Location = new Point(14, 12);
            picIcon.Name = "picIcon";
            picIcon.Size = new Size(40, 40);
            picIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            picIcon.TabIndex = 0;
            picIcon.TabStop = false;
            //
            // lblTitle
            //
            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lblTitle.Location = new Point(64, 14);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(187, 21);
            lblTitle.TabIndex = 1;
            lblTitle.Text = "DalbeRio Updater";
            //
            // lblVersionInfo
            //
            lblVersionInfo.AutoSize = true;
            lblVersionInfo.Font = new Font("Segoe UI", 9F);
            lblVersionInfo.Location = new Point(64, 36);
            lblVersionInfo.Name = "lblVersionInfo";
            lblVersionInfo.Size = new Size(121, 15);
            lblVersionInfo.TabIndex = 2;
            lblVersionInfo.Text = "Version: 1.2.3  →  1.3.0";
            //
            // MainForm
            //
            BackColor = Color.WhiteSmoke;
            ClientSize = new Size(720, 420);
            Controls.Add(picIcon);
            Controls.Add(lblTitle);
            Controls.Add(lblVersionInfo);
            Controls.Add(lblStatus);
            Controls.Add(grpInfo);
            Controls.Add(progressBar);
            Controls.Add(lblProgress);
            Controls.Add(btnStartUpdate);
            Controls.Add(btnCancel);
            Controls.Add(btnCopyHash);
            Controls.Add(txtLog);
            Controls.Add(btnDetails);
            Controls.Add(btnRestartLater);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimumSize = new Size(700, 420);
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "DalbeRio Updater";
            grpInfo.ResumeLayout(false);
            grpInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picIcon).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
