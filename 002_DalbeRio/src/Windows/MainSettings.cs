/*
 * Settings dialog that edits an in-memory settings object and writes it to disk only when Save &
 * Close is clicked. MainSettings_Load calls SettingsManager.Load, copies the values into the
 * controls and then clears _isLoading. Until then, the change handlers that programmatic
 * assignments trigger skip their write-backs. After that, each handler copies its control's value
 * into confsettings, and RBTN_SaveClose_Click saves that object, raises SettingsChanged and
 * closes. The two setup handlers share one flow: pick a parent folder, download an installer into
 * a random temp folder with progress, run it silently, and then accept the result only if the
 * expected executable exists in the target folder. Both installs share the single progress bar
 * below the help text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;

using DalbeRio.Classes;
using DalbeRio.Classes.Design;

using NLog;

namespace DalbeRio.Windows
{
    public partial class MainSettings : Form
    {
        /// <summary>
        /// Filled by MainSettings_Load and mutated in place by every handler. It stays null before
        /// Load, so handlers check it before writing.
        /// </summary>
        private SettingsRoot? confsettings;
        /// <summary>
        /// Starts true so that Checked and SelectedItem assignments made during Load do not write
        /// back into confsettings. The setup handlers set it to true again for a moment when they
        /// tick checkboxes after an install.
        /// </summary>
        private bool _isLoading = true;
        /// <summary>
        /// Created at the very end of Load and wraps the help RichTextBox. Every call uses ?., so
        /// messages sent before Load finishes are dropped.
        /// </summary>
        private UiStatusWriter? statusWriter;
        /// <summary>
        /// Wird nach dem Speichern ausgelöst, damit der Aufrufer reagieren kann.
        /// </summary>
        public event Action? SettingsChanged;

        /// <summary>
        /// InitializeComponent must run first because the next two calls style and relabel the
        /// controls it creates. ApplyLocalization runs after Theme.Apply and overwrites the
        /// designer's fixed texts.
        /// </summary>
        public MainSettings()
        {
            InitializeComponent();
            Theme.Apply(this);
            ApplyLocalization();
        }

        /// <summary>
        /// Replaces every visible caption, button text and placeholder with a Loc.Get lookup, then
        /// moves the update-channel combo so it clears the translated label.
        /// </summary>
        private void ApplyLocalization()
        {
            Text = Loc.Get("Window.Settings");
            label1.Text = Loc.Get("Settings.Header.Einstellungen");
            label12.Text = Loc.Get("Settings.Header.Anwendungen");
            label6.Text = Loc.Get("Settings.Label.Spielverzeichnis");
            label2.Text = Loc.Get("Settings.Label.Launcher");
            label3.Text = Loc.Get("Settings.Label.Backup");
            LBL_UpdateChannel.Text = Loc.Get("Settings.Label.UpdateKanal");
            label24.Text = Loc.Get("Settings.Label.Info");
            CHK_WriteLogfile.Text = Loc.Get("Settings.Chk.WriteLog");
            CHB_HintsEnabled.Text = Loc.Get("Settings.Chk.HintsAktiv");
            CHK_StartGameGlass.Text = Loc.Get("Settings.Chk.StartGameGlass");
            CHK_StartVoiceAttack.Text = Loc.Get("Settings.Chk.StartVoiceAttack");
            RBTN_SetBackupFolder.Text = Loc.Get("Settings.Btn.Set");
            RBTN_SetLauncherFolder.Text = Loc.Get("Settings.Btn.Set");
            RBTN_SetGameFolder.Text = Loc.Get("Settings.Btn.Set");
            RBTN_SetupGameGlass.Text = Loc.Get("Settings.Btn.Setup");
            RBTN_SetupVoiceAttack.Text = Loc.Get("Settings.Btn.Setup");
            RBTN_SaveClose.Text = Loc.Get("Settings.Btn.SaveClose");
            TXT_BackupFolder.PlaceholderText = Loc.Get("Settings.Ph.Backup");
            TXB_LauncherPath.PlaceholderText = Loc.Get("Settings.Ph.Launcher");
            TXB_GameFolderPath.PlaceholderText = Loc.Get("Settings.Ph.Game");
            TXB_VoiceAttackPath.PlaceholderText = Loc.Get("Settings.Ph.VoiceAttack");
            TXB_GameGlassPath.PlaceholderText = Loc.Get("Settings.Ph.GameGlass");

            // Measures the translated label text without padding, so the combo follows the label
            // at a 16-pixel gap whatever the language. For example, a label at Left 22 that
            // measures 96 pixels wide puts the combo at Left 134. This must run after the label
            // text is assigned.
            var updateLabelWidth = TextRenderer.MeasureText(LBL_UpdateChannel.Text, LBL_UpdateChannel.Font, Size.Empty, TextFormatFlags.NoPadding).Width;
            CMB_UpdateChannel.Left = LBL_UpdateChannel.Left + updateLabelWidth + 16;
        }

        /// <summary>
        /// One logger for the class. Several handlers call GetCurrentClassLogger again and get a
        /// logger for the same class name.
        /// </summary>
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Fills the controls from the loaded settings, works out which app controls are usable,
        /// and only then clears _isLoading and creates the status writer.
        /// </summary>
        private void MainSettings_Load(object? sender, EventArgs e)
        {
            confsettings = SettingsManager.Load();

            // The game-folder box is filled from LiveFolder first. UpdateGameFolderTextbox below
            // sets it again from the channel selected in the combo.
            TXB_LauncherPath.Text = confsettings.FolderPath.Launcher;
            TXB_GameFolderPath.Text = confsettings.FolderPath.LiveFolder;            
            TXB_GameGlassPath.Text = confsettings.GameGlass.Gameglass;
            TXT_BackupFolder.Text = confsettings.FolderPath.BackupFolder;
            TXB_VoiceAttackPath.Text = confsettings.VoiceAttack.Voiceattack;

            // Each assignment can fire its CheckedChanged handler. Because _isLoading is still
            // true, those handlers return without touching confsettings. The two switch handlers
            // still recompute the autostart enablement first.
            CHK_WriteLogfile.Checked = confsettings.GameSettings.WriteLog;
            CHB_HintsEnabled.Checked = confsettings.GameSettings.HintsEnabled;
            CHK_SwitchGameGlass.Checked = confsettings.GameGlass.CheckGameglass;
            CHK_SwitchVoiceAttack.Checked = confsettings.VoiceAttack.CheckVoiceAttack;

            CHK_StartGameGlass.Checked = confsettings.GameGlass.StartGameglassLauncher;
            CHK_StartVoiceAttack.Checked = confsettings.VoiceAttack.StartVoiceAttack;

            // Clearing and re-adding gives exactly LIVE and PTU whatever the designer list holds.
            // Selecting LIVE fires SelectedIndexChanged, which already refreshes the path box; the
            // explicit call repeats that refresh.
            CMB_GameChannel.Items.Clear();
            CMB_GameChannel.Items.AddRange(new object[] { "LIVE", "PTU" });
            CMB_GameChannel.SelectedItem = "LIVE";
            UpdateGameFolderTextbox();

            // Only the stored value "beta" shows Beta. Any other value, including null or
            // "release", shows Release.
            CMB_UpdateChannel.SelectedItem = confsettings.GameSettings.UpdateChannel == "beta" ? "Beta" : "Release";

            // The switch checkbox and its path box are usable only when the app's executable
            // exists in the stored folder. A checkbox disabled this way keeps the Checked value
            // loaded above.
            bool ggInstalled = IsGameGlassInstalled(confsettings.GameGlass.Gameglass);
            CHK_SwitchGameGlass.Enabled = ggInstalled;
            TXB_GameGlassPath.Enabled = ggInstalled;

            bool vaInstalled = IsVoiceAttackInstalled(confsettings.VoiceAttack.Voiceattack);
            CHK_SwitchVoiceAttack.Enabled = vaInstalled;
            TXB_VoiceAttackPath.Enabled = vaInstalled;
            // This overrides the designer's disabled state so an install can always be started.
            // The click handler returns early with a message if the app is already installed.
            RBTN_SetupVoiceAttack.Enabled = true;

            // Called again here because the switch handlers ran during the Checked assignments,
            // before the Enabled flags above were computed. Example: the switch is loaded as
            // checked, then enabled because the app is installed, so only this call enables its
            // start checkbox.
            UpdateAutostartOptions();

            log.Info("Settings loaded in Settings Window.");
            // Cleared only after every control holds its loaded value. From here on, changes made
            // by the user are written into confsettings.
            _isLoading = false;
            statusWriter = new UiStatusWriter(RTB_SettingsHelpText);
        }

        /// <summary>
        /// Writes to disk only if settings were loaded. SettingsChanged is raised and the form
        /// closes either way.
        /// </summary>
        private void RBTN_SaveClose_Click(object? sender, EventArgs e)
        {
            if (confsettings != null)
                SettingsManager.Save(confsettings);

            SettingsChanged?.Invoke();

            log.Info("Settings saved from Settings Window.");

            Close();
        }

        /// <summary>
        /// Hovering the launcher path box refreshes the tooltips of both the launcher box and the
        /// game-folder box to their current full texts. The game-folder tooltip is only refreshed
        /// through this handler.
        /// </summary>
        private void TXB_LauncherPath_MouseEnter(object? sender, EventArgs e)
        {
            TTP_Settings.SetToolTip(TXB_LauncherPath, TXB_LauncherPath.Text);
            TTP_Settings.SetToolTip(TXB_GameFolderPath, TXB_GameFolderPath.Text);
        }

        /// <summary>
        /// Same guard as the other simple handlers: ignore events during loading or before settings
        /// exist, otherwise copy the checkbox state into the settings.
        /// </summary>
        private void CHK_WriteLogfile_CheckedChanged(object? sender, EventArgs e)
        {
            if (_isLoading || confsettings == null) { return; }
            confsettings.GameSettings.WriteLog = CHK_WriteLogfile.Checked;
        }

        private void CHB_HintsEnabled_CheckedChanged(object? sender, EventArgs e)
        {
            if (_isLoading || confsettings == null) { return; }
            confsettings.GameSettings.HintsEnabled = CHB_HintsEnabled.Checked;
        }

        /// <summary>
        /// Autostart-Checkboxen sind nur aktiv, wenn die zugehörige App
        /// überhaupt gestartet werden soll (gleiche Logik wie im Hauptfenster).
        /// </summary>
        private void UpdateAutostartOptions()
        {
            // Example: if the app is installed (switch enabled) but the switch is unchecked, the
            // start checkbox is disabled. Disabling it leaves its stored value unchanged.
            CHK_StartGameGlass.Enabled = CHK_SwitchGameGlass.Enabled && CHK_SwitchGameGlass.Checked;
            CHK_StartVoiceAttack.Enabled = CHK_SwitchVoiceAttack.Enabled && CHK_SwitchVoiceAttack.Checked;
        }

        private void CHK_SwitchVoiceAttack_CheckedChanged(object? sender, EventArgs e)
        {
            // UI immer nachziehen, auch während des Ladens (sonst bleibt der Autostart deaktiviert).
            UpdateAutostartOptions();

            if (_isLoading || confsettings == null) { return; }

            // Unchecking the switch does not clear StartVoiceAttack. It only disables that
            // checkbox, and the stored flag stays as it was.
            confsettings.VoiceAttack.CheckVoiceAttack = CHK_SwitchVoiceAttack.Checked;
        }

        private void CHK_SwitchGameGlass_CheckedChanged(object? sender, EventArgs e)
        {
            // UI immer nachziehen, auch während des Ladens (sonst bleibt der Autostart deaktiviert).
            UpdateAutostartOptions();

            if (_isLoading || confsettings == null) { return; }

            // As in the VoiceAttack handler, StartGameglassLauncher stays as stored when this
            // switch is turned off.
            confsettings.GameGlass.CheckGameglass = CHK_SwitchGameGlass.Checked;
        }

        private void CHK_StartVoiceAttack_CheckedChanged(object? sender, EventArgs e)
        {
            if (_isLoading || confsettings == null) { return; }
            confsettings.VoiceAttack.StartVoiceAttack = CHK_StartVoiceAttack.Checked;
        }

        private void CHK_StartGameGlass_CheckedChanged(object? sender, EventArgs e)
        {
            if (_isLoading || confsettings == null) { return; }
            confsettings.GameGlass.StartGameglassLauncher = CHK_StartGameGlass.Checked;
        }

        private void CMB_UpdateChannel_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_isLoading || confsettings == null) { return; }
            // Displayed "Beta" is stored as "beta". Any other selection, including none, is stored
            // as "release", which matches the mapping used in Load.
            confsettings.GameSettings.UpdateChannel = CMB_UpdateChannel.SelectedItem?.ToString() == "Beta" ? "beta" : "release";
        }

        /// <summary>
        /// Runs only after loading. It preselects the current backup folder when that is non-blank
        /// and exists, and accepts a chosen folder only if PathUtils.IsDirectoryWritable approves
        /// it.
        /// </summary>
        private void RBTN_SetBackupFolder_Click(object? sender, EventArgs e)
        {
            if (_isLoading || confsettings == null) { return; }

            using var dialog = new FolderBrowserDialog();
            dialog.Description = Loc.Get("Settings.Dlg.BackupSelect");

            if (!string.IsNullOrWhiteSpace(confsettings.FolderPath.BackupFolder) &&
                Directory.Exists(confsettings.FolderPath.BackupFolder))
            {
                dialog.SelectedPath = confsettings.FolderPath.BackupFolder;
            }

            if (dialog.ShowDialog() != DialogResult.OK) { return; }

            string selectedPath = dialog.SelectedPath;

            // If the folder is rejected, the warning box is shown and nothing changes: the text
            // box, the settings and the status all stay as before.
            if (!DalbeRio.Classes.Utils.PathUtils.IsDirectoryWritable(selectedPath))
            {
                MessageBox.Show(
                    Loc.Get("Settings.Msg.NotWritable"),
                    Loc.Get("Settings.Msg.NotWritableTitle"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // The text box and the settings are updated together. The change reaches disk only
            // when Save & Close is clicked.
            TXT_BackupFolder.Text = selectedPath;
            confsettings.FolderPath.BackupFolder = selectedPath;
            log.Info("Backup directory changed: " + selectedPath);
            statusWriter?.Write("Backup-Verzeichnis geändert: " + selectedPath, Color.LimeGreen);
        }

        /// <summary>
        /// Lets the user pick the launcher executable but stores only its folder. Exceptions from
        /// the dialog or from the assignments are caught and reported in the status box and the
        /// log.
        /// </summary>
        private void RBTN_SetLauncherFolder_Click(object? sender, EventArgs e)
        {
            try
            {
                // Filter index 1 shows only files with the exact launcher file name. The second
                // filter entry lets any file be chosen. CheckFileExists rejects names that do not
                // exist.
                var launcherDialog = new OpenFileDialog
                {
                    Title = Loc.Get("Settings.Dlg.LauncherSelect"),
                    InitialDirectory = @"C:\Program Files\Roberts Space Industries\RSI Launcher",
                    Filter = "RSI Launcher (RSI Launcher.exe)|RSI Launcher.exe|Alle Dateien (*.*)|*.*",
                    FilterIndex = 1,
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Multiselect = false
                };

                if (launcherDialog.ShowDialog() == DialogResult.OK)
                {
                    // Only the folder is kept. For example, choosing "D:\Apps\Launcher\file.exe"
                    // stores "D:\Apps\Launcher". The null-forgiving operator assumes the chosen
                    // file has a directory part.
                    var selectedPath = Path.GetDirectoryName(launcherDialog.FileName)!;

                    TXB_LauncherPath.Text = selectedPath;
                    confsettings.FolderPath.Launcher = selectedPath;

                    statusWriter?.Write("Launcher-Pfad gesetzt: " + selectedPath, Color.LimeGreen);
                    LogManager.GetCurrentClassLogger().Info("Launcher path set: " + selectedPath);
                }
                else
                {
                    statusWriter?.Write("Auswahl des Launcher-Pfads abgebrochen.", Color.OrangeRed);
                    LogManager.GetCurrentClassLogger().Info("Launcher path selection cancelled.");
                }
            }
            catch (Exception ex)
            {
                statusWriter?.Write("Fehler beim Auswählen des Launcher-Pfads.", Color.Red);
                NLog.LogManager.GetCurrentClassLogger().Error(ex, "Error selecting launcher path.");
            }
        }

        /// <summary>
        /// Picks the game folder for the channel selected in the combo, which defaults to LIVE when
        /// nothing is selected. The folder must contain the game executable under Bin64 before it
        /// is stored in LiveFolder or PtuFolder.
        /// </summary>
        private void RBTN_SetGameFolder_Click(object? sender, EventArgs e)
        {
            var logger = LogManager.GetCurrentClassLogger();

            try
            {
                var selection = CMB_GameChannel.SelectedItem?.ToString() ?? "LIVE";

                using var dialog = new FolderBrowserDialog();
                dialog.Description = string.Format(Loc.Get("Settings.Dlg.GameFolderSelect"), selection);
                dialog.ShowNewFolderButton = false;

                // Initialen Pfad setzen (wenn möglich).
                var currentPath = selection == "LIVE"
                    ? confsettings.FolderPath.LiveFolder
                    : confsettings.FolderPath.PtuFolder;

                if (Directory.Exists(currentPath))
                {
                    dialog.SelectedPath = currentPath;
                }
                else
                {
                    // Fallback: sibling-Ordner (LIVE <-> PTU).
                    var otherPath = selection == "LIVE" ? confsettings.FolderPath.PtuFolder : confsettings.FolderPath.LiveFolder;
                    // The sibling fallback is used when the channel's own folder does not exist.
                    // Example: for PTU with LiveFolder "D:\Game\LIVE", the parent "D:\Game" gives
                    // the candidate "D:\Game\PTU", which is preselected only if it exists. The
                    // candidate name is the combo text as it stands.
                    var otherParent = string.IsNullOrWhiteSpace(otherPath) ? null : Path.GetDirectoryName(otherPath);
                    var candidate = otherParent == null ? null : Path.Combine(otherParent, selection);

                    if (candidate != null && Directory.Exists(candidate))
                    {
                        dialog.SelectedPath = candidate;
                    }
                }

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var selectedPath = dialog.SelectedPath;

                    // This check rejects folders that lack the executable at this relative
                    // location. The user gets a warning status, and neither the settings nor the
                    // text box change.
                    var exeCheck = Path.Combine(selectedPath, "Bin64", "StarCitizen.exe");
                    if (!File.Exists(exeCheck))
                    {
                        statusWriter?.Write(Loc.Get("Settings.Msg.InvalidGame"), Color.OrangeRed);
                        logger.Warn($"StarCitizen.exe not found in folder: {selectedPath}");
                        return;
                    }

                    // Any selection other than LIVE, which is PTU here, is written to PtuFolder.
                    if (selection == "LIVE")
                    {
                        confsettings.FolderPath.LiveFolder = selectedPath;
                    }
                    else
                    {
                        confsettings.FolderPath.PtuFolder = selectedPath;
                    }

                    // The box shows the newly chosen folder, which belongs to the channel
                    // currently selected in the combo.
                    TXB_GameFolderPath.Text = selectedPath;

                    statusWriter?.Write(selection + "-Pfad gesetzt: " + selectedPath, Color.LimeGreen);
                    logger.Info($"{selection} path set: {selectedPath}");
                }
                else
                {
                    statusWriter?.Write("Auswahl des Spielverzeichnisses abgebrochen.", Color.OrangeRed);
                    logger.Info("Game directory selection cancelled.");
                }
            }
            catch (Exception ex)
            {
                statusWriter?.Write("Fehler beim Auswählen des Spielverzeichnisses.", Color.Red);
                logger.Error(ex, "Error selecting game directory.");
            }
        }

        /// <summary>
        /// Shows the stored path of the selected channel. With no selection, or an unknown item,
        /// the box is cleared.
        /// </summary>
        private void UpdateGameFolderTextbox()
        {
            var selection = CMB_GameChannel.SelectedItem?.ToString();

            if (selection == "LIVE")
                TXB_GameFolderPath.Text = confsettings.FolderPath.LiveFolder;
            else if (selection == "PTU")
                TXB_GameFolderPath.Text = confsettings.FolderPath.PtuFolder;
            else
                TXB_GameFolderPath.Text = string.Empty;
        }

        /// <summary>
        /// Changing the channel changes only the displayed path, not any stored value. The Set
        /// button then edits the path of the newly shown channel.
        /// </summary>
        private void CMB_GameChannel_SelectedIndexChanged(object? sender, EventArgs e)
        {
            UpdateGameFolderTextbox();
        }

        /// <summary>
        /// VoiceAttack gilt als installiert, wenn die Anwendung im eingestellten Ordner liegt.
        /// </summary>
        private static bool IsVoiceAttackInstalled(string? path) =>
            !string.IsNullOrWhiteSpace(path) &&
            File.Exists(Path.Combine(path, "VoiceAttack.exe"));

        /// <summary>
        /// Installs VoiceAttack when IsVoiceAttackInstalled finds no executable at the stored path.
        /// The flow is: choose a parent folder, create the "VoiceAttack" subfolder, download the
        /// installer with progress, run it silently, wait for it to exit, and then check the folder
        /// again before updating the settings.
        /// </summary>
        private async void RBTN_SetupVoiceAttack_Click(object? sender, EventArgs e)
        {
            if (IsVoiceAttackInstalled(confsettings.VoiceAttack.Voiceattack))
            {
                statusWriter?.Write(Loc.Get("Settings.Msg.VAAlreadyInstalled"), Color.LimeGreen);
                return;
            }

            // Der eigentliche Installationsordner liegt als Unterordner "VoiceAttack"
            // im übergeordneten Ordner.
            string installPath;
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Loc.Get("Settings.Dlg.VAInstallParent");
                dialog.ShowNewFolderButton = true;

                // Preselects the parent of the stored install folder. For example,
                // "D:\Apps\VoiceAttack" gives "D:\Apps". An empty string fails Directory.Exists,
                // so then nothing is preselected.
                var currentParent = !string.IsNullOrWhiteSpace(confsettings.VoiceAttack.Voiceattack)
                    ? Path.GetDirectoryName(confsettings.VoiceAttack.Voiceattack) ?? ""
                    : "";
                if (Directory.Exists(currentParent))
                {
                    dialog.SelectedPath = currentParent;
                }

                if (dialog.ShowDialog() != DialogResult.OK) { return; }

                // Example: choosing "D:\Apps" installs into "D:\Apps\VoiceAttack".
                installPath = Path.Combine(dialog.SelectedPath, "VoiceAttack");
            }

            try
            {
                // CreateDirectory also succeeds if the folder already exists. If it fails, the
                // handler returns before the button is disabled or the progress bar is shown, so
                // there is nothing to restore.
                Directory.CreateDirectory(installPath);
                log.Info("VoiceAttack installation directory created: " + installPath);
            }
            catch (Exception ex)
            {
                statusWriter?.Write(Loc.Get("Settings.Msg.DirCreateFailed"), Color.Red);
                log.Error(ex, "Error creating directory: " + installPath);
                return;
            }

            // Disabled so a second click cannot start another install while this one is awaiting.
            // The finally block turns it back on whatever the outcome.
            RBTN_SetupVoiceAttack.Enabled = false;
            SetProgressBarVisible(true);

            // Silent-Installer in einen eigenen Unterordner des Temp-Ordners herunterladen, mit Fortschritt.
            string tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A fresh random subfolder of the temp path keeps the file name free, which
            // FileMode.CreateNew below needs (it throws if the file already exists). The whole
            // folder is deleted in the finally block.
            string tempFile = Path.Combine(tempDir, "VoiceAttackInstaller.exe");
            try
            {
                statusWriter?.Write(Loc.Get("Settings.Msg.VADownloading"), Color.CornflowerBlue);
                log.Info("VoiceAttack download started.");

                Directory.CreateDirectory(tempDir);

                using var http = new HttpClient();
                http.DefaultRequestHeaders.UserAgent.ParseAdd("DalbeRio");

                // A non-blank environment variable overrides the built-in download address.
                // ResponseHeadersRead makes the call return after the headers, so the body can be
                // streamed with progress.
                using var response = await http.GetAsync(
                    Environment.GetEnvironmentVariable("LAMA_VOICEATTACK_URL") is { } url && !string.IsNullOrWhiteSpace(url) ? url : "https://voiceattack.com/filesend.aspx?id=VoiceAttackInstaller.exe",
                    HttpCompletionOption.ResponseHeadersRead);
                // A non-success status throws here and ends in the catch block, which reports a
                // generic install error.
                response.EnsureSuccessStatusCode();

                // ContentLength is nullable. With no length, the lifted comparison with 0 is
                // false, so the bar keeps its current style and the body is copied without
                // percentage updates.
                var totalBytes = response.Content.Headers.ContentLength;
                if (totalBytes > 0)
                {
                    PGB_GameGlassInstall.Style = ProgressBarStyle.Continuous;
                    PGB_GameGlassInstall.Maximum = 100;
                    PGB_GameGlassInstall.Value = 0;
                }

                using (var source = await response.Content.ReadAsStreamAsync())
                using (var dest = new FileStream(tempFile, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    if (totalBytes > 0)
                    {
                        // The percentage is taken from the bytes read so far. Example: with
                        // 40,000,000 bytes announced and 10,000,000 read, the value is 25.
                        // Math.Min caps it at 100 if more data arrives than was announced.
                        var buffer = new byte[81920];
                        long read = 0;
                        int n;
                        while ((n = await source.ReadAsync(buffer)) > 0)
                        {
                            // Writes only the n bytes that were actually read, not the whole
                            // 81,920-byte buffer.
                            await dest.WriteAsync(buffer.AsMemory(0, n));
                            read += n;
                            PGB_GameGlassInstall.Value = (int)Math.Min((read * 100) / totalBytes!.Value, 100);
                        }
                    }
                    else
                    {
                        await source.CopyToAsync(dest);
                    }
                }

                // Installation läuft im Hintergrund, der Balken wird in den Marquee-Modus geschaltet.
                statusWriter?.Write(Loc.Get("Settings.Msg.VAInstalling"), Color.CornflowerBlue);
                // After the download, the bar switches to an indeterminate animation because the
                // running installer reports no progress.
                PGB_GameGlassInstall.Style = ProgressBarStyle.Marquee;

                // Zielordner übergeben.
                log.Info("Running VoiceAttack installer. Target: " + installPath);
                // Runs the downloaded installer with a silent switch and the quoted target folder.
                // Process.Start may return null, which the ?. on the next lines allows for.
                using var vaProcess = System.Diagnostics.Process.Start(
                    new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = tempFile,
                        Arguments = $"/SILENT /DIR=\"{installPath}\"",
                        UseShellExecute = true
                    });
                // The blocking WaitForExit runs on a thread-pool thread so the dialog stays
                // responsive. The await then resumes on the UI thread, where the control updates
                // below run.
                await System.Threading.Tasks.Task.Run(() => vaProcess?.WaitForExit());

                // Success is judged only by the executable now existing in the target folder, not
                // by the installer's exit code.
                if (IsVoiceAttackInstalled(installPath))
                {
                    // The settings are written directly here, so the checkbox assignments below
                    // happen with _isLoading true and their handlers skip a second write.
                    confsettings.VoiceAttack.Voiceattack = installPath;
                    confsettings.VoiceAttack.StartVoiceAttack = true;
                    confsettings.VoiceAttack.CheckVoiceAttack = true;
                    TXB_VoiceAttackPath.Text = installPath;

                    // Checkboxen setzen, ohne dass die Handler die Einstellungen erneut schreiben.
                    _isLoading = true;
                    CHK_StartVoiceAttack.Checked = true;
                    CHK_SwitchVoiceAttack.Checked = true;
                    _isLoading = false;

                    // The switch is enabled before UpdateAutostartOptions runs, because the start
                    // checkbox becomes enabled only when its switch is both enabled and checked.
                    CHK_SwitchVoiceAttack.Enabled = true;
                    UpdateAutostartOptions();
                    TXB_VoiceAttackPath.Enabled = true;

                    statusWriter?.Write(Loc.Get("Settings.Msg.VAInstallSuccess"), Color.LimeGreen);
                    log.Info("VoiceAttack installed successfully in: " + installPath);
                }
                else
                {
                    // -1 is reported when no process object was returned, since there is then no
                    // exit code to read.
                    var exitCode = vaProcess?.ExitCode ?? -1;
                    statusWriter?.Write(string.Format(Loc.Get("Settings.Msg.InstallFailed"), exitCode), Color.OrangeRed);
                    log.Warn($"VoiceAttack installation failed. ExitCode: {exitCode}, Path: {installPath}");
                }
            }
            catch (Exception ex)
            {
                statusWriter?.Write(Loc.Get("Settings.Msg.VAInstallError"), Color.Red);
                log.Error(ex, "Error during VoiceAttack installation.");
            }
            finally
            {
                // Runs after success, failure or an exception: restores the help text layout,
                // re-enables the button, and removes the temp folder while ignoring any deletion
                // error.
                SetProgressBarVisible(false);
                RBTN_SetupVoiceAttack.Enabled = true;
                try { if (Directory.Exists(tempDir)) { Directory.Delete(tempDir, true); } } catch { }
            }
        }

        /// <summary>
        /// GameGlass gilt als installiert, wenn die Anwendung im eingestellten Ordner liegt.
        /// </summary>
        private static bool IsGameGlassInstalled(string? path) =>
            !string.IsNullOrWhiteSpace(path) &&
            File.Exists(Path.Combine(path, "GameGlass Hub.exe"));

        /// <summary>
        /// Follows the same steps as RBTN_SetupVoiceAttack_Click. It differs in the checked
        /// executable, the "GameGlass" subfolder, the download address and its environment
        /// override, and the installer switches.
        /// </summary>
        private async void RBTN_SetupGameGlass_Click(object? sender, EventArgs e)
        {
            if (IsGameGlassInstalled(confsettings.GameGlass.Gameglass))
            {
                statusWriter?.Write(Loc.Get("Settings.Msg.GGAlreadyInstalled"), Color.LimeGreen);
                return;
            }

            // Der eigentliche Installationsordner liegt als Unterordner "GameGlass"
            // im übergeordneten Ordner.
            string installPath;
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Loc.Get("Settings.Dlg.GGInstallParent");
                dialog.ShowNewFolderButton = true;

                var currentParent = !string.IsNullOrWhiteSpace(confsettings.GameGlass.Gameglass)
                    ? Path.GetDirectoryName(confsettings.GameGlass.Gameglass) ?? ""
                    : "";
                if (Directory.Exists(currentParent))
                {
                    dialog.SelectedPath = currentParent;
                }

                if (dialog.ShowDialog() != DialogResult.OK) { return; }

                // Example: choosing "D:\Apps" installs into "D:\Apps\GameGlass".
                installPath = Path.Combine(dialog.SelectedPath, "GameGlass");
            }

            try
            {
                Directory.CreateDirectory(installPath);
                log.Info("GameGlass installation directory created: " + installPath);
            }
            catch (Exception ex)
            {
                statusWriter?.Write(Loc.Get("Settings.Msg.DirCreateFailed"), Color.Red);
                log.Error(ex, "Error creating directory: " + installPath);
                return;
            }

            // Disabled for the whole download and install, and re-enabled in the finally block.
            RBTN_SetupGameGlass.Enabled = false;
            SetProgressBarVisible(true);

            // Installer in einen eigenen Unterordner des Temp-Ordners herunterladen, mit Fortschritt.
            string tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string tempFile = Path.Combine(tempDir, "GameGlass_Setup.exe");
            try
            {
                statusWriter?.Write(Loc.Get("Settings.Msg.GGDownloading"), Color.CornflowerBlue);
                log.Info("GameGlass download started.");

                Directory.CreateDirectory(tempDir);

                using var http = new HttpClient();
                http.DefaultRequestHeaders.UserAgent.ParseAdd("DalbeRio");

                using var response = await http.GetAsync(
                    Environment.GetEnvironmentVariable("LAMA_GAMEGLASS_URL") is { } url && !string.IsNullOrWhiteSpace(url) ? url : "https://download.gameglass.gg/hub/GameGlass.exe",
                    HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();

                // Same progress rule as the VoiceAttack download: percentages appear only when the
                // server sends a positive Content-Length.
                var totalBytes = response.Content.Headers.ContentLength;
                if (totalBytes > 0)
                {
                    PGB_GameGlassInstall.Style = ProgressBarStyle.Continuous;
                    PGB_GameGlassInstall.Maximum = 100;
                    PGB_GameGlassInstall.Value = 0;
                }

                using (var source = await response.Content.ReadAsStreamAsync())
                using (var dest = new FileStream(tempFile, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    if (totalBytes > 0)
                    {
                        var buffer = new byte[81920];
                        long read = 0;
                        int n;
                        while ((n = await source.ReadAsync(buffer)) > 0)
                        {
                            await dest.WriteAsync(buffer.AsMemory(0, n));
                            read += n;
                            PGB_GameGlassInstall.Value = (int)Math.Min((read * 100) / totalBytes!.Value, 100);
                        }
                    }
                    else
                    {
                        await source.CopyToAsync(dest);
                    }
                }

                // Installation läuft im Hintergrund, der Balken wird in den Marquee-Modus geschaltet.
                statusWriter?.Write(Loc.Get("Settings.Msg.GGInstalling"), Color.CornflowerBlue);
                PGB_GameGlassInstall.Style = ProgressBarStyle.Marquee;

                // Zielordner übergeben.
                log.Info("Running GameGlass installer. Target: " + installPath);
                // The installer gets a silent switch and "/D=" followed by the target folder with
                // no quotes around it.
                using var ggProcess = System.Diagnostics.Process.Start(
                    new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = tempFile,
                        Arguments = $"/S /D={installPath}",
                        UseShellExecute = true
                    });
                await System.Threading.Tasks.Task.Run(() => ggProcess?.WaitForExit());

                if (IsGameGlassInstalled(installPath))
                {
                    // The folder and both flags are stored before the checkboxes are ticked, so
                    // the handlers can be muted with _isLoading.
                    confsettings.GameGlass.Gameglass = installPath;
                    confsettings.GameGlass.StartGameglassLauncher = true;
                    confsettings.GameGlass.CheckGameglass = true;
                    TXB_GameGlassPath.Text = installPath;

                    // Checkboxen setzen, ohne dass die Handler die Einstellungen erneut schreiben.
                    _isLoading = true;
                    CHK_StartGameGlass.Checked = true;
                    CHK_SwitchGameGlass.Checked = true;
                    _isLoading = false;

                    CHK_SwitchGameGlass.Enabled = true;
                    UpdateAutostartOptions();
                    TXB_GameGlassPath.Enabled = true;

                    statusWriter?.Write(Loc.Get("Settings.Msg.GGInstallSuccess"), Color.LimeGreen);
                    log.Info("GameGlass installed successfully in: " + installPath);
                }
                else
                {
                    // Reports the installer's exit code, or -1 if no process object was returned.
                    var exitCode = ggProcess?.ExitCode ?? -1;
                    statusWriter?.Write(string.Format(Loc.Get("Settings.Msg.InstallFailed"), exitCode), Color.OrangeRed);
                    log.Warn($"GameGlass installation failed. ExitCode: {exitCode}, Path: {installPath}");
                }
            }
            catch (Exception ex)
            {
                statusWriter?.Write(Loc.Get("Settings.Msg.GGInstallError"), Color.Red);
                log.Error(ex, "Error during GameGlass installation.");
            }
            finally
            {
                SetProgressBarVisible(false);
                RBTN_SetupGameGlass.Enabled = true;
                try { if (Directory.Exists(tempDir)) { Directory.Delete(tempDir, true); } } catch { }
            }
        }

        /// <summary>
        /// Blendet den Download-/Installationsbalken ein. Ohne Fortschritt
        /// wird die RichTextBox auf die Höhe des Balkens gestaucht.
        /// </summary>
        private void SetProgressBarVisible(bool visible)
        {
            // While the bar is shown, the text box shrinks from 44 to 32 pixels high. Starting at
            // y 28, it then ends at 60, clear of the 8-pixel bar at y 64. Hiding the bar restores
            // the 44-pixel height, which again covers the bar's area.
            if (visible)
            {
                RTB_SettingsHelpText.Size = new System.Drawing.Size(804, 32);
                PGB_GameGlassInstall.Visible = true;
            }
            else
            {
                PGB_GameGlassInstall.Visible = false;
                RTB_SettingsHelpText.Size = new System.Drawing.Size(804, 44);
            }
        }
    }
}
