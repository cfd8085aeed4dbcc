/*
 * Main window of a desktop tool that checks a game install with two environments, live and PTU. It
 * starts and stops a launcher and two helper apps, and backs up, restores and resets
 * per-environment keymap and character files. Main_Load loads the settings and hands them to
 * PathProvider, then builds the process controllers and cleaners and fills the status dots and
 * pills. It then creates the tray icon, starts the update check without awaiting it, and awaits a
 * service status fetch that colours the environment cards. Most handlers read confsettings and the
 * PathProvider paths, so they depend on load having run; the settings dialog reloads both and
 * rebuilds the controllers. A 5-second timer keeps the launcher button in step with the real
 * processes, and results of user actions go to the help text box and to NLog.
 */
using DalbeRio.Classes;
using DalbeRio.Classes.Update;
using DalbeRio.Classes.Utils;
using DalbeRio.Classes.Design;
using DalbeRio.Classes.RsiWebsiteStatus;
using DalbeRio.Windows;
using NLog;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Velopack;
using System.Windows.Forms;

namespace DalbeRio
{
    public class Main : Form
    {
        /// <summary>
        /// The launcher and helper-app controllers each take a display name and the executable path
        /// that PathProvider resolves when they are constructed. They stay null until Main_Load
        /// runs, and the settings handler replaces them whenever paths may have changed.
        /// </summary>
        private ExternalProcessController? launcherController;
        /// <summary>
        /// Built with a null path. In this code it is only asked whether the game process is
        /// running and told to stop; it is never started from here.
        /// </summary>
        private ExternalProcessController? gameController;
        private ExternalProcessController? gameGlassController;
        private ExternalProcessController? voiceAttackController;
        /// <summary>
        /// Anti-cheat cache cleaner shared by the Reset menu entry and both user-folder reset
        /// buttons, which each treat a result of zero or more as success.
        /// </summary>
        private EasyAntiCheatCleaner? eacCleaner;
        /// <summary>
        /// Writes coloured status lines into the help text box in the bottom dock. It is null
        /// before Main_Load, so every handler that writes through it depends on the form having
        /// loaded.
        /// </summary>
        private UiStatusWriter? statusWriter;
        private ShaderCleaner? shaderCleaner;

        /// <summary>
        /// Switches all NLog output on at Trace level or off entirely through the global threshold.
        /// ReconfigExistingLoggers is needed so loggers that already exist, such as the static one
        /// below, pick up the new threshold instead of keeping the old one.
        /// </summary>
        public static class LoggingControl
        {
            public static void Apply(bool enabled)
            {
                if (enabled)
                {
                    LogManager.GlobalThreshold = LogLevel.Trace;
                }
                else
                {
                    LogManager.GlobalThreshold = LogLevel.Off;
                }
                LogManager.ReconfigExistingLoggers();

            }
        }

        /// <summary>
        /// Class-wide logger. Several handlers fetch the same class logger into a local; in the
        /// reset handlers that local is also named log and shadows this field.
        /// </summary>
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Current settings: null until Main_Load, and replaced as a whole when the settings dialog
        /// reports a change. Most helpers dereference it without a null check.
        /// </summary>
        private SettingsRoot? confsettings;
        private readonly HintService _hints;
        /// <summary>
        /// Three-state service result. It is null while the status fetch has not finished, true
        /// when the game service reported operational, and false on any other status or on a failed
        /// fetch.
        /// </summary>
        private bool? _puOperational;
        /// <summary>
        /// Default portal address, used by the Portal property only when the overriding environment
        /// variable is unset or blank.
        /// </summary>
        private const string PortalUrl = "https://tickets.portal.example/";
        private const string PortalAppCode = "LL";
        /// <summary>
        /// Created on first use by the Portal property and kept for the life of the form, so
        /// registration state and credentials carry over between menu clicks.
        /// </summary>
        private DalbeRio.Classes.Portal.PortalClient? _portal;
        /// <summary>
        /// Notification-area icon made in SetupTrayIcon. It must exist before ShowTrayNotification
        /// runs, and it is disposed in OnFormClosed.
        /// </summary>
        private NotifyIcon? tray;

        /// <summary>
        /// Owns the two timers, so Dispose(bool) stops and frees them along with the form.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem anwendungToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private Panel PAN_StatusRow;
        private Panel PAN_StatusLine;
        private Panel PAN_StatusSep;
        private Panel PAN_StatusTop;
        private FlowLayoutPanel FLP_StatusLauncher;
        private FlowLayoutPanel FLP_StatusLeft;
        private FlowLayoutPanel FLP_StatusRight;
        private Panel PAN_Dock;
        private Panel PAN_DockLine;
        private Panel PAN_Footer;
        private LauncherButtonControl LBC_Launcher;
        private Label TSSL_CopyRight;
        private Label TSSL_Version;
        private Label TSSL_DateTime;
        private PictureBox pictureBox1;
        private SectionLabel label24;
        private ToolStripMenuItem einstellungenToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem beendenToolStripMenuItem;
        private ToolStripMenuItem fileManagerToolStripMenuItem;
        private ToolStripMenuItem updateCheckToolStripMenuItem;
        private ToolStripMenuItem reportingToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem fehlerMeldenToolStripMenuItem;
        private ToolStripMenuItem überToolStripMenuItem;
        /// <summary>
        /// The two environment cards. UpdateStatusRows sets their top and height at runtime, and
        /// RefreshCardAccents sets their accent colour.
        /// </summary>
        private RoundedPanel CARD_Live;
        private RoundedPanel CARD_Ptu;
        private Label LBL_LiveTitle;
        private Label LBL_PtuTitle;
        private FlowLayoutPanel FLP_LivePills;
        private FlowLayoutPanel FLP_PtuPills;
        /// <summary>
        /// Pills for keymap and character file state in each environment. They show the searching
        /// text until CheckAllGameData applies the GameDataUtils results.
        /// </summary>
        private StatusPill LBL_LiveCharacterFound;
        private StatusPill LBL_LiveKeymapFound;
        private StatusPill LBL_PtuCharacterFound;
        private StatusPill LBL_PtuKeymapFound;
        /// <summary>
        /// Ticks every 250 ms to redraw the footer clock, so the seconds shown lag the real time by
        /// at most a quarter second.
        /// </summary>
        private System.Windows.Forms.Timer TMR_Clock;
        private RoundedButton RBTN_LiveSave;
        private RoundedButton RBTN_LiveRestore;
        private RoundedButton RBTN_LiveReset;
        private RoundedButton RBTN_LiveGameSetting;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem spielinformationenToolStripMenuItem;
        /// <summary>
        /// The two helper-app dots stay hidden unless the app is both enabled in settings and found
        /// on disk. The three service dots are filled by the status fetch.
        /// </summary>
        private StatusDot LBL_VoiceAttackFile;
        private StatusDot LBL_GameGlassFile;
        private StatusDot LBL_StatusLauncher;
        private StatusDot LBL_electronicAccessStatusValue;
        private StatusDot LBL_puStatusValue;
        private StatusDot LBL_platformStatusValue;
        private RoundedButton RBTN_PtuReset;
        private RoundedButton RBTN_PtuGameSetting;
        private RoundedButton RBTN_PtuRestore;
        private RoundedButton BTN_PtuSave;
        /// <summary>
        /// Ticks every 5000 ms to re-read process state, so the launcher button follows processes
        /// started or closed outside this window within five seconds.
        /// </summary>
        private System.Windows.Forms.Timer TMR_LaunchTick;
        private RichTextBox RTB_MainHelpText;
        private ToolStripMenuItem resetToolStripMenuItem1;
        private ToolStripMenuItem easyAntiCheatCacheLöschenToolStripMenuItem;
        private ToolStripMenuItem shaderCacheLöschenToolStripMenuItem;
        private ToolStripMenuItem TSMI_Logs;

        
        /// <summary>
        /// Order matters: the controls must exist before theming, sizing and localisation touch
        /// them. ApplyLocalization runs before AddLanguageMenu so the menu texts are already in the
        /// chosen language. Hint texts are fetched once here, except the two save-button bodies.
        /// </summary>
        public Main()
        {
            InitializeComponent();
            Theme.Apply(this);
            // Sizes the help box to three lines of its font: the height of a sample string with a
            // descender, times three. For a 13-pixel line height this gives 39 pixels.
            RTB_MainHelpText.Height = TextRenderer.MeasureText("Xg", RTB_MainHelpText.Font).Height * 3;
            menuStrip1.Renderer = new DalbeRio.Classes.Design.LamaDarkRenderer();
            ApplyLocalization();
            AddLanguageMenu();
            // Hint timing: a popup appears after 500 ms of hovering, and the fade value moves 0.08
            // every 15 ms. A full change of 1.0 therefore takes 13 steps, about 195 ms.
            _hints = new HintService
            {
                HoverDelayMs = 500,
                FadeIntervalMs = 15,
                FadeStep = 0.08,
                Offset = new Point(0, 8)
            };
            _hints.Attach(LBL_LiveKeymapFound, Loc.Get("Hint.Keymap.Title"), Loc.Get("Hint.Keymap.Body"));
            _hints.Attach(LBL_LiveCharacterFound, Loc.Get("Hint.Charakter.Title"), Loc.Get("Hint.Charakter.Body"));
            _hints.Attach(RBTN_LiveReset, Loc.Get("Hint.Zuruecksetzen.Title"), Loc.Get("Hint.Zuruecksetzen.Body"));
            _hints.Attach(RBTN_LiveRestore, Loc.Get("Hint.Restore.Title"), Loc.Get("Hint.Restore.Body"));
            // The body is a lambda so the backup folder is read each time the hint shows and
            // reflects settings changed later. Before load, or with an empty folder, the localised
            // not-set text is shown instead.
            _hints.Attach(RBTN_LiveSave, Loc.Get("Hint.Sichern.Title"),
                () => Loc.Get("Hint.Sichern.Body") + "\n\n"
                    + Loc.Get("Hint.Sichern.PathLabel") + ": "
                    + (confsettings?.FolderPath?.BackupFolder is { Length: > 0 } backup ? backup : Loc.Get("Hint.Sichern.NotSet")));
            _hints.Attach(LBC_Launcher, Loc.Get("Hint.Launcher.Title"), Loc.Get("Hint.Launcher.Body"));

            // The PTU card reuses the same hint keys as the live card.
            _hints.Attach(LBL_PtuKeymapFound, Loc.Get("Hint.Keymap.Title"), Loc.Get("Hint.Keymap.Body"));
            _hints.Attach(LBL_PtuCharacterFound, Loc.Get("Hint.Charakter.Title"), Loc.Get("Hint.Charakter.Body"));
            _hints.Attach(RBTN_PtuReset, Loc.Get("Hint.Zuruecksetzen.Title"), Loc.Get("Hint.Zuruecksetzen.Body"));
            _hints.Attach(RBTN_PtuRestore, Loc.Get("Hint.Restore.Title"), Loc.Get("Hint.Restore.Body"));
            _hints.Attach(BTN_PtuSave, Loc.Get("Hint.Sichern.Title"),
                () => Loc.Get("Hint.Sichern.Body") + "\n\n"
                    + Loc.Get("Hint.Sichern.PathLabel") + ": "
                    + (confsettings?.FolderPath?.BackupFolder is { Length: > 0 } backup ? backup : Loc.Get("Hint.Sichern.NotSet")));
        }
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Disposed after the base call so hints stay attached until the form has finished
            // closing. Disposing the tray icon also removes it from the notification area.
            _hints.Dispose();
            tray?.Dispose();
        }

        /// <summary>
        /// Settings are loaded first because PathProvider, the controllers and every status check
        /// below read from them.
        /// </summary>
        private async void Main_Load(object sender, EventArgs e)
        {
            confsettings = SettingsManager.Load();
            _hints.Enabled = confsettings.GameSettings.HintsEnabled;
            // Applied before the startup messages are logged, so the threshold already covers
            // them.
            LoggingControl.Apply(confsettings.GameSettings.WriteLog);
            // Must come before the controllers are built, since each one captures its path from
            // PathProvider when it is constructed.
            PathProvider.Initialize(confsettings);

            launcherController = new ExternalProcessController("RSI Launcher", PathProvider.LauncherFile);
            gameController = new ExternalProcessController("StarCitizen", null);
            gameGlassController = new ExternalProcessController("GameGlass Hub", PathProvider.GameGlassFile);
            voiceAttackController = new ExternalProcessController("VoiceAttack", PathProvider.VoiceAttackFile);
            eacCleaner = new EasyAntiCheatCleaner();
            statusWriter = new UiStatusWriter(RTB_MainHelpText);
            shaderCleaner = new ShaderCleaner();

            // Game Launcher prüfen
            bool launcherExists = File.Exists(PathProvider.LauncherFile);
            // The launcher dot only shows OK or not found. The helper dots also depend on their
            // enable and autostart flags.
            SetStatus(LBL_StatusLauncher, launcherExists);

            // GameGlass prüfen
            bool gameGlassExists = File.Exists(PathProvider.GameGlassFile);
            SetAppStartStatus(LBL_GameGlassFile, gameGlassExists, confsettings.GameGlass.CheckGameglass, confsettings.GameGlass.StartGameglassLauncher);

            // VoiceAttack prüfen
            bool voiceAttackExists = File.Exists(PathProvider.VoiceAttackFile);
            SetAppStartStatus(LBL_VoiceAttackFile, voiceAttackExists, confsettings.VoiceAttack.CheckVoiceAttack, confsettings.VoiceAttack.StartVoiceAttack);

            // Fills the four pills. _puOperational is still null here, so both card accents get
            // the dim colour for now.
            CheckAllGameData();
            // Created before the update check starts, because a found update shows a balloon
            // through this icon.
            SetupTrayIcon();
            // Started without awaiting so the status fetch below is not delayed. Update-check
            // errors are caught inside CheckUpdatesInBackground.
            _ = StartupUpdateTasksAsync();

            // A missing version attribute leaves the label showing just the word Version. The
            // string is shown as is, including anything after a '+'.
            string? version = Assembly.GetExecutingAssembly()
                .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
            TSSL_Version.Text = "Version " + version;

            try
            {
                var statusClient = new RsiStatusClient();
                // The await yields to the message loop, so the window stays usable while the three
                // statuses are fetched.
                var (platformStatus, puStatus, electronicAccessStatus) = await statusClient.GetStatusAsync();
                StatusUiHelper.Apply(LBL_platformStatusValue, platformStatus);
                StatusUiHelper.Apply(LBL_puStatusValue, puStatus);
                StatusUiHelper.Apply(LBL_electronicAccessStatusValue, electronicAccessStatus);
                // Only the game-service status feeds the card accents; the platform and access
                // statuses are for display only.
                _puOperational = puStatus == ServiceStatus.Operational;
            }
            catch (Exception ex)
            {
                // On any failure all three dots show the error text and the service is treated as
                // down. AccentFor then gives both cards the danger accent.
                LBL_platformStatusValue.Text = Loc.Get("Status.Fehler");
                LBL_puStatusValue.Text = Loc.Get("Status.Fehler");
                LBL_electronicAccessStatusValue.Text = Loc.Get("Status.Fehler");
                log.Warn(ex, "Error fetching RSI status.");
                _puOperational = false;
            }

            // Runs after _puOperational is set, replacing the dim accents from CheckAllGameData
            // with OK or danger.
            RefreshCardAccents();
            UpdateLauncherButtonState();
            log.Info("DalbeRio started.");
        }

        /* #######################################################################*/
        /* Button CLick Events                                                    */
        /* #######################################################################*/
        #region ButtonClickEvents
        /* #######################################################################*/
        /* Events für Formaufrufe                                                 */
        /* #######################################################################*/
        #region FormCallEvents

        private void einstellungenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The modal dialog is disposed when this handler returns. The lambda below reloads
            // settings from disk rather than reading them from the dialog.
            using var settingsForm = new MainSettings();
            settingsForm.SettingsChanged += () =>
            {
                // The reload order mirrors Main_Load: settings first, then paths, then logging and
                // hints.
                confsettings = SettingsManager.Load();
                PathProvider.Initialize(confsettings);
                LoggingControl.Apply(confsettings.GameSettings.WriteLog);
                _hints.Enabled = confsettings.GameSettings.HintsEnabled;
                // The launcher, GameGlass and VoiceAttack controllers are rebuilt because each one
                // captures its executable path when it is constructed. Without this, a changed path
                // would have no effect until restart.
                launcherController = new ExternalProcessController("RSI Launcher", PathProvider.LauncherFile);
                gameGlassController = new ExternalProcessController(
               "GameGlass Hub",
               PathProvider.GameGlassFile
           );
                voiceAttackController = new ExternalProcessController(
                "VoiceAttack",
                PathProvider.VoiceAttackFile
            );
                // Re-runs the file checks, the launcher button state and the helper-app dots so
                // all of them reflect the new folders and flags.
                CheckAllGameData();
                RefreshLauncherStatus();
                RefreshPaths();
            };
            settingsForm.ShowDialog();
        }

        #endregion
        private void beendenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing raises OnFormClosed, which disposes the hint service and removes the tray
            // icon.
            Close();
        }
        #endregion

        private void TMR_Clock_Tick(object sender, EventArgs e)
        {
            // Uses a fixed day.month.year pattern with a 24-hour clock, whatever UI language is
            // chosen.
            TSSL_DateTime.Text = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
        }

        /* #######################################################################*/
        /* Generische Hilfsfunktionen                                             */
        /* #######################################################################*/
        #region helper

        private void SetStatus(Label lbl, bool ok)
        {
            // Green OK text or red not-found text; used for the launcher dot.
            lbl.ForeColor = ok ? Theme.Ok : Theme.Danger;
            lbl.Text = ok ? Loc.Get("Status.Ok") : Loc.Get("Status.NichtGefundenEx");
        }

        private void SetAppStartStatus(StatusDot statusLabel, bool installed, bool enabled, bool autoStart)
        {
            // The dot is shown only when the app is both installed and enabled. Otherwise it is
            // hidden and only the row layout is updated.
            statusLabel.Visible = installed && enabled;
            if (!(installed && enabled))
            {
                UpdateStatusRows();
                return;
            }

            // Autostart shows green and manual start shows amber. For example, installed, enabled
            // and autostart off gives the manual-start text in the warning colour.
            if (autoStart)
            {
                statusLabel.ForeColor = Theme.Ok;
                statusLabel.Text = Loc.Get("Status.Autostart");
            }
            else
            {
                statusLabel.ForeColor = Theme.Warn;
                statusLabel.Text = Loc.Get("Status.ManuellStart");
            }
            // Called on both paths, so the second status row appears or disappears as soon as a
            // dot does.
            UpdateStatusRows();
        }
        private void UpdateStatusRows()
        {
            // The second status row is needed only while at least one helper-app dot is visible.
            // Read from the settings, not from Visible: a dot in a hidden row, or in a form not yet
            // shown, reads false.
            bool hasApps = confsettings.GameGlass.CheckGameglass && File.Exists(PathProvider.GameGlassFile)
                || confsettings.VoiceAttack.CheckVoiceAttack && File.Exists(PathProvider.VoiceAttackFile);
            // The second strip and its separator line are hidden together when no helper app
            // qualifies.
            FLP_StatusRight.Visible = hasApps;
            PAN_StatusSep.Visible = hasApps;
            PAN_StatusRow.Height = hasApps ? 62 : 31;
            // Cards start 18 pixels below the status row. With the 38-pixel menu and both rows,
            // the top is 38 + 62 + 18 = 118, the designer value.
            int y0 = menuStrip1.Height + PAN_StatusRow.Height + 18;
            // Cards end 18 pixels above the dock. With a 544 client height, a 24 footer and an 86
            // dock, the bottom is 544 - 24 - 86 - 18 = 416. That gives a card height of 416 - 118
            // = 298, or 416 - 87 = 329 with one row.
            int y1 = ClientSize.Height - PAN_Footer.Height - PAN_Dock.Height - 18;
            foreach (RoundedPanel card in new[] { CARD_Live, CARD_Ptu })
            {
                card.SetBounds(card.Left, y0, card.Width, y1 - y0);
            }
        }

        /// <summary>
        /// A folder counts as installed only if it is non-blank and holds the game executable under
        /// Bin64. A blank folder returns false without touching the disk.
        /// </summary>
        private static bool GameInstalled(string folder) =>
            !string.IsNullOrWhiteSpace(folder) &&
            File.Exists(Path.Combine(folder, "Bin64", "StarCitizen.exe"));

        /// <summary>
        /// Example: the service is operational, the live folder is valid and the PTU folder is
        /// blank. The live card then gets OK and the PTU card gets danger.
        /// </summary>
        private Color AccentFor(string gameFolder)
        {
            if (!_puOperational.HasValue)
                return Theme.Dim;
            if (!_puOperational.Value || !GameInstalled(gameFolder))
                return Theme.Danger;
            return Theme.Ok;
        }

        private void RefreshCardAccents()
        {
            // Leaves the accents unchanged when called before settings are loaded.
            if (confsettings == null)
                return;
            CARD_Live.AccentColor = AccentFor(confsettings.FolderPath.LiveFolder);
            CARD_Ptu.AccentColor = AccentFor(confsettings.FolderPath.PtuFolder);
        }
        #endregion


        private void TMR_LaunchTick_Tick(object sender, EventArgs e)
        {
            UpdateLauncherButtonState();
        }

        /// <summary>
        /// Each click acts only on the highest running level. If the game runs, it offers to stop
        /// the game; otherwise, if the launcher runs, it offers to stop the launcher; otherwise it
        /// starts the launcher and any enabled helper apps.
        /// </summary>
        private async void LBC_Launcher_LauncherClicked(object sender, EventArgs e)
        {
            bool isLauncherRunning = launcherController.IsRunning();
            // The game is checked before the launcher, so a click while both are running offers to
            // stop the game, not the launcher.
            bool isGameRunning = gameController?.IsRunning() == true;
            if (isGameRunning)
            {
                // No is the default button, so pressing Enter keeps the game running.
                var gameStop = MessageBox.Show(
                    Loc.Get("Msg.SpielBeenden"),
                    Loc.Get("Msg.Frage"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);

                if (gameStop == DialogResult.Yes)
                {
                    // Awaits the stop, then refreshes the button at once instead of waiting for
                    // the timer.
                    await gameController.StopAsync();
                    UpdateLauncherButtonState();
                }
                return;
            }

            // Wenn Launcher läuft → beenden
            if (isLauncherRunning)
            {
                var launcherStop = MessageBox.Show(
                    Loc.Get("Msg.LauncherBeenden"),
                    Loc.Get("Msg.Frage"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);

                if (launcherStop == DialogResult.Yes)
                {
                    await launcherController.StopAsync();
                    UpdateLauncherButtonState();
                }

                return;
            }

            // Wenn nichts läuft → starten
            try
            {
                // A start failure only shows an error box; execution continues into the helper-app
                // blocks below.
                launcherController.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    string.Format(Loc.Get("Msg.StartFehler"), ex.Message),
                    Loc.Get("Msg.Fehler"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            // Both flags must be set for a helper app to start with the launcher. The file is
            // checked again here because it may have been removed since load.
            if (confsettings.GameGlass.CheckGameglass == true && confsettings.GameGlass.StartGameglassLauncher != false)
            {
                if (File.Exists(PathProvider.GameGlassFile))
                {
                    try
                    {
                        gameGlassController.Start();
                        // Each helper start writes its result both to the help box and to the log.
                        statusWriter.Write("GameGlass gestartet.", System.Drawing.Color.LimeGreen); log.Info("GameGlass started.");
                    }
                    catch (Exception ex)
                    {
                        statusWriter.Write("GameGlass konnte nicht gestartet werden.", System.Drawing.Color.OrangeRed); log.Error(ex, "Error starting GameGlass.");
                    }
                }
                else
                {
                    statusWriter.Write("GameGlass aktiviert, aber Datei nicht gefunden – Start übersprungen.", System.Drawing.Color.OrangeRed);
                    log.Warn("GameGlass enabled but file not found: " + PathProvider.GameGlassFile);
                }
            }

            if (confsettings.VoiceAttack.CheckVoiceAttack == true && confsettings.VoiceAttack.StartVoiceAttack != false)
            {
                if (File.Exists(PathProvider.VoiceAttackFile))
                {
                    try
                    {
                        voiceAttackController.Start();
                        statusWriter.Write("VoiceAttack gestartet.", System.Drawing.Color.LimeGreen); log.Info("VoiceAttack started.");
                    }
                    catch (Exception ex)
                    {
                        statusWriter.Write("VoiceAttack konnte nicht gestartet werden.", System.Drawing.Color.OrangeRed); log.Error(ex, "Error starting VoiceAttack.");
                    }
                }
                else
                {

                    statusWriter.Write("VoiceAttack aktiviert, aber Datei nicht gefunden – Start übersprungen.", System.Drawing.Color.OrangeRed);
                    log.Warn("VoiceAttack enabled but file not found: " + PathProvider.VoiceAttackFile);
                }
            }

            // Refreshes immediately instead of waiting for the next tick of the 5-second timer.
            UpdateLauncherButtonState();
        }

        /// <summary>
        /// Ermittelt den korrekten Zustand anhand der tatsächlichen Prozessobjekte:
        /// - nichts läuft → Stopped
        /// - Launcher läuft allein → LauncherRunning (Game kann gestartet werden)
        /// - Launcher und Game laufen → GameRunning
        /// </summary>
        private void UpdateLauncherButtonState()
        {
            // The == true comparison turns a null controller, as before Main_Load, into not
            // running.
            bool isLauncherRunning = launcherController?.IsRunning() == true;
            bool isGameRunning = gameController?.IsRunning() == true;

            if (!isLauncherRunning && !isGameRunning)
                LBC_Launcher.State = LauncherState.Stopped;
            else if (isLauncherRunning && !isGameRunning)
                LBC_Launcher.State = LauncherState.LauncherRunning;
            else if (isLauncherRunning && isGameRunning)
                LBC_Launcher.State = LauncherState.GameRunning;
        }

        #region Reset Functions

        private async void easyAntiCheatCacheLöschenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The runner gets the clicked menu item, the start, success and failure texts, and a
            // success test. Here a cleaner result of zero or more counts as success.
            var runner = new CleanupActionRunner(statusWriter, log);
            await runner.RunAsync(
                (ToolStripMenuItem)sender,
                "Starte EasyAntiCheat‑Bereinigung…",
                "EAC‑Cleanup erfolgreich abgeschlossen.",
                "Fehler beim EasyAntiCheat‑Cleanup.",
                async () => await eacCleaner.CleanCacheAsync() >= 0
            );
        }

        private async void shaderCacheLöschenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var runner = new CleanupActionRunner(statusWriter, log);
            // Here the shader cleaner's own boolean result decides success.
            await runner.RunAsync(
                (ToolStripMenuItem)sender,
                "Starte Shader‑Bereinigung…",
                "Shader‑Ordner erfolgreich gelöscht.",
                "Shader‑Ordner konnte nicht gelöscht werden.",
                async () => await shaderCleaner.CleanAsync()
            );
        }

        /// <summary>
        /// Builds four game-side paths from each environment folder plus the relative paths from
        /// PathProvider, and four backup paths under the backup folder. For example, a backup
        /// folder D:\Backup gives D:\Backup\Mappings\LIVE and D:\Backup\Characters\PTU.
        /// </summary>
        private void CheckAllGameData()
        {
            // Path.Combine throws on a null argument, so a null folder setting makes this method
            // throw instead of marking the files as missing.
            string liveKeymapPath = Path.Combine(confsettings.FolderPath.LiveFolder, PathProvider.MappingPath);
            string liveKeymapBackup = Path.Combine(confsettings.FolderPath.BackupFolder, "Mappings", "LIVE");

            string ptuKeymapPath = Path.Combine(confsettings.FolderPath.PtuFolder, PathProvider.MappingPath);
            string ptuKeymapBackup = Path.Combine(confsettings.FolderPath.BackupFolder, "Mappings", "PTU");

            string liveCharPath = Path.Combine(confsettings.FolderPath.LiveFolder, PathProvider.CharacterPath);
            string liveCharBackup = Path.Combine(confsettings.FolderPath.BackupFolder, "Characters", "LIVE");

            string ptuCharPath = Path.Combine(confsettings.FolderPath.PtuFolder, PathProvider.CharacterPath);
            string ptuCharBackup = Path.Combine(confsettings.FolderPath.BackupFolder, "Characters", "PTU");

            // Arguments go in pairs of game folder and backup folder, in this order: live keymap,
            // PTU keymap, live character, PTU character. Swapping a pair would show its result on
            // the wrong pill.
            var result = GameDataUtils.CheckAll(
                liveKeymapPath, liveKeymapBackup,
                ptuKeymapPath, ptuKeymapBackup,
                liveCharPath, liveCharBackup,
                ptuCharPath, ptuCharBackup
            );

            LabelStatusHelper.ApplyStatus(LBL_LiveKeymapFound, result.LiveKeymap);
            LabelStatusHelper.ApplyStatus(LBL_PtuKeymapFound, result.PtuKeymap);
            LabelStatusHelper.ApplyStatus(LBL_LiveCharacterFound, result.LiveCharacter);
            LabelStatusHelper.ApplyStatus(LBL_PtuCharacterFound, result.PtuCharacter);
            // Accents are refreshed here as well, since this also runs after folder settings
            // change.
            RefreshCardAccents();
        }
        #endregion

        /* #######################################################################*/
        /* ToolStripMenuItem Functions                                            */
        /* #######################################################################*/
        #region ToolStripMenuItem Functions


        private void TSMI_Logs_Click(object sender, EventArgs e)
        {
            // Modal log viewer, disposed on return. The local name shadows the class logger inside
            // this handler.
            using var log = new ShowLog();
            log.ShowDialog();
        }
        private void TSM_FileManagerForm(object sender, EventArgs e)
        {
            // Modal file manager, disposed when it closes.
            using var fmForm = new FileManagerForm();
            fmForm.ShowDialog();
        }

        /// <summary>
        /// Builds one portal client on first access. A non-blank environment variable replaces the
        /// default URL, and the Uri constructor throws on a malformed value.
        /// </summary>
        private DalbeRio.Classes.Portal.PortalClient Portal
        {
            get
            {
                // The version sent drops everything after '+', so 1.4.2+abc becomes 1.4.2; without
                // the attribute it sends 0.0.0. Credentials are kept in a JSON file under the
                // user's application-data folder.
                return _portal ??= new DalbeRio.Classes.Portal.PortalClient(
                    new Uri(Environment.GetEnvironmentVariable("LAMA_PORTAL_URL") is { } portalUrl && !string.IsNullOrWhiteSpace(portalUrl) ? portalUrl : PortalUrl),
                    appCode: PortalAppCode,
                    appVersion: (Assembly.GetExecutingAssembly()
                            .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                        ?? "0.0.0").Split('+')[0],
                    store: new DalbeRio.Classes.Portal.FileCredentialStore(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        "Velmerex", "DalbeRio", "portal.json")));
            }
        }

        /// <summary>
        /// The menu item is disabled while the portal flow runs, so a second click cannot start a
        /// parallel one. The finally block re-enables it on every exit, including a cancelled
        /// setup.
        /// </summary>
        private async void reportingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            reportingToolStripMenuItem.Enabled = false;
            try
            {
                // Unregistered users go through the setup dialog first. Cancelling it ends the
                // handler without opening the portal.
                if (!Portal.IsRegistered)
                {
                    using (var dlg = new PortalSetupDialog(Portal))
                    {
                        if (dlg.ShowDialog(this) != DialogResult.OK) return;
                    }
                }
                try
                {
                    await Portal.OpenPortalAsync();
                }
                catch (DalbeRio.Classes.Portal.PortalApiException ex) when (ex.Status == 401)
                {
                    // A 401 means the stored token was rejected, so the credentials are cleared
                    // and setup is offered once more. If the second open also fails, its exception
                    // leaves this catch and is handled by the outer catches.
                    log.Warn("Portal token rejected ({0}), clearing credentials.", ex.Code);
                    Portal.ClearCredentials();

                    using (var dlg = new PortalSetupDialog(Portal))
                    {
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                            await Portal.OpenPortalAsync();
                    }
                    return;
                }
            }
            catch (DalbeRio.Classes.Portal.PortalApiException ex)
            {
                log.Warn("Portal error: {0} ({1})", ex.Code, ex.Status);
                // Other portal errors show the API's own message as a warning. Any other exception
                // shows a generic failure text followed by the exception message.
                MessageBox.Show(this, ex.Message, Loc.Get("Window.Portal"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error opening ticket portal.");
                MessageBox.Show(this, Loc.Get("Portal.OpenFailed") + "\n" + ex.Message,
                    Loc.Get("Window.Portal"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                reportingToolStripMenuItem.Enabled = true;
            }
        }
        #endregion



        /* #######################################################################*/
        /* Helper     Functions                                                   */
        /* #######################################################################*/
        #region helper Functions

        private void RefreshPaths()
        {
            // Game Launcher prüfen
            bool launcherExists = File.Exists(PathProvider.LauncherFile);
            // The same three checks as in Main_Load, repeated after a settings change because the
            // paths or flags may now differ.
            SetStatus(LBL_StatusLauncher, launcherExists);

            // GameGlass prüfen
            bool gameGlassExists = File.Exists(PathProvider.GameGlassFile);
            SetAppStartStatus(LBL_GameGlassFile, gameGlassExists, confsettings.GameGlass.CheckGameglass, confsettings.GameGlass.StartGameglassLauncher);

            // VoiceAttack prüfen
            bool voiceAttackExists = File.Exists(PathProvider.VoiceAttackFile);
            SetAppStartStatus(LBL_VoiceAttackFile, voiceAttackExists, confsettings.VoiceAttack.CheckVoiceAttack, confsettings.VoiceAttack.StartVoiceAttack);
        }


        private void RefreshLauncherStatus()
        {
            UpdateLauncherButtonState();
        }

        #endregion


        /* #######################################################################*/
        /* Backup Buttons                                                  */
        /* #######################################################################*/
        #region Backup/Restore/Reset Programm Buttons

        // ----------------------------------------------------
        // LIVE SICHERN
        // ----------------------------------------------------
        private void RBTN_LiveSave_Click(object sender, EventArgs e)
        {
            // Copies only layout_*.xml files from the live keymap folder and *.chf files from the
            // live character folder into the LIVE backup subfolders. An exception in either copy
            // skips the remaining steps and reports failure.
            var logger = NLog.LogManager.GetCurrentClassLogger();

            try
            {
                // Layouts sichern (nur layout_*.xml)
                string keymapSrc = Path.Combine(confsettings.FolderPath.LiveFolder, PathProvider.MappingPath);
                string keymapDst = Path.Combine(confsettings.FolderPath.BackupFolder, "Mappings", "LIVE");
                GameDataUtils.CopyFolderFiles(keymapSrc, keymapDst, "layout_*.xml");

                // Characters sichern (nur *.chf)
                string charSrc = Path.Combine(confsettings.FolderPath.LiveFolder, PathProvider.CharacterPath);
                string charDst = Path.Combine(confsettings.FolderPath.BackupFolder, "Characters", "LIVE");
                GameDataUtils.CopyFolderFiles(charSrc, charDst, "*.chf");

                // Re-checks so the pills reflect the new backup.
                CheckAllGameData();
                statusWriter.Write("LIVE‑Daten erfolgreich gesichert.", System.Drawing.Color.LimeGreen); logger.Info("LIVE data backed up successfully.");
            }
            catch (Exception ex)
            {
                statusWriter.Write("Fehler beim Sichern der LIVE‑Daten.", System.Drawing.Color.OrangeRed); logger.Error(ex, "Error backing up LIVE data.");
            }
        }

        // ----------------------------------------------------
        // PTU SICHERN
        // ----------------------------------------------------
        private void BTN_PtuSave_Click(object sender, EventArgs e)
        {
            // Same as the live backup, but reading the PTU folder and writing to the PTU backup
            // subfolders.
            var logger = NLog.LogManager.GetCurrentClassLogger();

            try
            {
                // Layouts sichern
                string keymapSrc = Path.Combine(confsettings.FolderPath.PtuFolder, PathProvider.MappingPath);
                string keymapDst = Path.Combine(confsettings.FolderPath.BackupFolder, "Mappings", "PTU");
                GameDataUtils.CopyFolderFiles(keymapSrc, keymapDst, "layout_*.xml");

                // Characters sichern
                string charSrc = Path.Combine(confsettings.FolderPath.PtuFolder, PathProvider.CharacterPath);
                string charDst = Path.Combine(confsettings.FolderPath.BackupFolder, "Characters", "PTU");
                GameDataUtils.CopyFolderFiles(charSrc, charDst, "*.chf");

                CheckAllGameData();
                statusWriter.Write("PTU‑Daten erfolgreich gesichert.", System.Drawing.Color.LimeGreen); logger.Info("PTU data backed up successfully.");
            }
            catch (Exception ex)
            {
                statusWriter.Write("Fehler beim Sichern der PTU‑Daten.", System.Drawing.Color.OrangeRed); logger.Error(ex, "Error backing up PTU data.");
            }
        }

        // ----------------------------------------------------
        // LIVE WIEDERHERSTELLEN
        // ----------------------------------------------------
        private void RBTN_LiveRestore_Click(object sender, EventArgs e)
        {
            // Restore runs the backup in reverse: the backup subfolder is the source and the live
            // game folder the target, with the same two file patterns. A failure in the keymap
            // step leaves the character files unrestored.
            var logger = NLog.LogManager.GetCurrentClassLogger();

            try
            {
                // Layouts wiederherstellen
                string keymapDst = Path.Combine(confsettings.FolderPath.LiveFolder, PathProvider.MappingPath);
                string keymapSrc = Path.Combine(confsettings.FolderPath.BackupFolder, "Mappings", "LIVE");
                GameDataUtils.RestoreFolderFiles(keymapSrc, keymapDst, "layout_*.xml");

                // Characters wiederherstellen
                string charDst = Path.Combine(confsettings.FolderPath.LiveFolder, PathProvider.CharacterPath);
                string charSrc = Path.Combine(confsettings.FolderPath.BackupFolder, "Characters", "LIVE");
                GameDataUtils.RestoreFolderFiles(charSrc, charDst, "*.chf");

                CheckAllGameData();
                statusWriter.Write("LIVE‑Daten erfolgreich wiederhergestellt.", System.Drawing.Color.LimeGreen); logger.Info("LIVE data restored successfully.");
            }
            catch (Exception ex)
            {
                statusWriter.Write("Fehler beim Wiederherstellen der LIVE‑Daten.", System.Drawing.Color.OrangeRed); logger.Error(ex, "Error restoring LIVE data.");
            }
        }

        // ----------------------------------------------------
        // PTU WIEDERHERSTELLEN
        // ----------------------------------------------------
        private void RBTN_PtuRestore_Click(object sender, EventArgs e)
        {
            // PTU counterpart of the live restore.
            var logger = NLog.LogManager.GetCurrentClassLogger();

            try
            {
                // Layouts wiederherstellen
                string keymapDst = Path.Combine(confsettings.FolderPath.PtuFolder, PathProvider.MappingPath);
                string keymapSrc = Path.Combine(confsettings.FolderPath.BackupFolder, "Mappings", "PTU");
                GameDataUtils.RestoreFolderFiles(keymapSrc, keymapDst, "layout_*.xml");

                // Characters wiederherstellen
                string charDst = Path.Combine(confsettings.FolderPath.PtuFolder, PathProvider.CharacterPath);
                string charSrc = Path.Combine(confsettings.FolderPath.BackupFolder, "Characters", "PTU");
                GameDataUtils.RestoreFolderFiles(charSrc, charDst, "*.chf");

                CheckAllGameData();
                statusWriter.Write("PTU‑Daten erfolgreich wiederhergestellt.", System.Drawing.Color.LimeGreen); logger.Info("PTU data restored successfully.");
            }
            catch (Exception ex)
            {
                statusWriter.Write("Fehler beim Wiederherstellen der PTU‑Daten.", System.Drawing.Color.OrangeRed); logger.Error(ex, "Error restoring PTU data.");
            }
        }

        // ----------------------------------------------------
        // LIVE USER‑ORDNER RESET (Source)
        // ----------------------------------------------------
        private async void RBTN_LiveReset_Click(object sender, EventArgs e)
        {
            // Resets the live user folders through GameDataUtils, using a temp folder under the
            // backup folder, then clears the anti-cheat cache. A cache failure only writes a
            // warning, and the reset is still reported as successful.
            var log = NLog.LogManager.GetCurrentClassLogger();

            try
            {
                string sourceFolder = confsettings.FolderPath.LiveFolder;
                // Live and PTU use different temp folder names under the backup folder.
                string tempFolder = Path.Combine(confsettings.FolderPath.BackupFolder, "_temp_live");

                // 1. Beide Ordner im Source löschen (und neu anlegen)
                GameDataUtils.ResetUserFolder(sourceFolder, PathProvider.MappingPath, PathProvider.CharacterPath, tempFolder);

                // 2. EasyAntiCheat‑Cache zusätzlich löschen
                if (await eacCleaner.CleanCacheAsync() >= 0)
                {
                    statusWriter.Write("EasyAntiCheat‑Cache gelöscht.", System.Drawing.Color.LimeGreen); log.Info("EasyAntiCheat cache cleared successfully.");
                }
                else
                {
                    statusWriter.Write("EasyAntiCheat‑Cache konnte nicht gelöscht werden.", System.Drawing.Color.OrangeRed); log.Warn("EasyAntiCheat cache could not be cleared.");
                }

                CheckAllGameData();
                statusWriter.Write("LIVE‑USER‑Ordner erfolgreich zurückgesetzt.", System.Drawing.Color.LimeGreen); log.Info("LIVE USER folder reset successfully.");
            }
            catch (Exception ex)
            {
                statusWriter.Write("Fehler beim Zurücksetzen des LIVE‑USER‑Ordners.", System.Drawing.Color.OrangeRed); log.Error(ex, "Error resetting LIVE USER folder.");
            }
        }

        // ----------------------------------------------------
        // PTU USER‑ORDNER RESET
        // ----------------------------------------------------
        private async void RBTN_PtuReset_Click(object sender, EventArgs e)
        {
            // PTU counterpart of the live reset, with its own temp folder.
            var log = NLog.LogManager.GetCurrentClassLogger();

            try
            {
                string sourceFolder = confsettings.FolderPath.PtuFolder;
                string tempFolder = Path.Combine(confsettings.FolderPath.BackupFolder, "_temp_ptu");

                // 1. Ordner löschen + neu anlegen
                GameDataUtils.ResetUserFolder(sourceFolder, PathProvider.MappingPath, PathProvider.CharacterPath, tempFolder);

                // 2. EAC‑Cache löschen
                if (await eacCleaner.CleanCacheAsync() >= 0)
                {
                    statusWriter.Write("EasyAntiCheat‑Cache gelöscht.", System.Drawing.Color.LimeGreen); log.Info("EasyAntiCheat cache cleared successfully.");
                }
                else
                {
                    statusWriter.Write("EasyAntiCheat‑Cache konnte nicht gelöscht werden.", System.Drawing.Color.OrangeRed); log.Warn("EasyAntiCheat cache could not be cleared.");
                }

                CheckAllGameData();
                statusWriter.Write("PTU‑USER‑Ordner erfolgreich zurückgesetzt.", System.Drawing.Color.LimeGreen); log.Info("PTU USER folder reset successfully.");
            }
            catch (Exception ex)
            {
                statusWriter.Write("Fehler beim Zurücksetzen des PTU‑USER‑Ordners.", System.Drawing.Color.OrangeRed); log.Error(ex, "Error resetting PTU USER folder.");
            }
        }
        #endregion

        /* #######################################################################*/
        /* Updates and Tray Notification                                                   */
        /* #######################################################################*/
        #region updatescheck
        private async Task CheckUpdatesInBackground(bool userInitiated = false)
        {
            // Any failure while creating the updater, checking, or showing the dialog is logged
            // and reported in the help box, so callers never receive an exception from here.
            try
            {
                // A missing settings object or channel setting falls back to the release channel.
                string channel = confsettings?.GameSettings?.UpdateChannel ?? "release";
                var manager = AppUpdater.Create(channel);
                // No check runs when the app was not installed through Velopack. The message
                // appears only for a manual check, so startup stays silent.
                if (!manager.IsInstalled)
                {
                    log.Info("Update check skipped: app is not installed via Velopack.");
                    if (userInitiated)
                        statusWriter.Write(Loc.Get("Update.NotInstalled"), Theme.Dim);
                    return;
                }

                statusWriter.Write(string.Format(Loc.Get("Update.Checking"), channel), Theme.Dim);
                log.Info("Update channel: {0}, current version: {1}", channel, manager.CurrentVersion);

                var update = await manager.CheckForUpdatesAsync();
                // A null result means there is no newer release on this channel.
                if (update == null)
                {
                    statusWriter.Write(Loc.Get("Update.None"), Theme.Dim);
                    return;
                }

                var target = update.TargetFullRelease.Version;
                statusWriter.Write(string.Format(Loc.Get("Update.Available"), target), Theme.Warn);
                // The balloon and status line come first, then a modal dialog that receives the
                // manager and the update info.
                ShowTrayNotification(target.ToString());

                using var form = new UpdateAvailableForm(manager, update);
                form.ShowDialog(this);
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error during background update check.");
                statusWriter.Write(Loc.Get("Update.CheckFailed"), Theme.DangerText);
            }
        }

        /// <summary>
        /// Runs the silent check first; then, if the app is installed, it offers removal of a
        /// legacy install. This second Create call passes no channel.
        /// </summary>
        private async Task StartupUpdateTasksAsync()
        {
            await CheckUpdatesInBackground();
            if (AppUpdater.Create().IsInstalled)
                LegacyInstallCleanup.OfferUninstall(this);
        }
        /// <summary>
        /// Uses the form icon and stays visible until it is disposed in OnFormClosed.
        /// </summary>
        private void SetupTrayIcon()
        {
            tray = new NotifyIcon
            {
                Icon = this.Icon,         // nutzt das Form‑Icon
                Visible = true,
                Text = "DalbeRio"
            };
        }
        private void ShowTrayNotification(string version)
        {
            tray.BalloonTipTitle = Loc.Get("Update.TrayTitle");
            tray.BalloonTipText = string.Format(Loc.Get("Update.TrayText"), version);
            // 5000 is the requested display time in milliseconds; the system decides how long the
            // balloon actually shows.
            tray.ShowBalloonTip(5000);
        }

        private async void updateCheckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Manual checks pass userInitiated, so a build that is not installed reports that
            // instead of staying silent.
            await CheckUpdatesInBackground(userInitiated: true);
        }

        /// <summary>
        /// Overwrites the designer texts with localised strings. The pills and launcher dot show
        /// the searching text until the checks in Main_Load replace it.
        /// </summary>
        private void ApplyLocalization()
        {
            // Menüs
            anwendungToolStripMenuItem.Text = Loc.Get("Menu.Anwendung");
            einstellungenToolStripMenuItem.Text = Loc.Get("Menu.Einstellungen");
            TSMI_Logs.Text = Loc.Get("Menu.Logs");
            beendenToolStripMenuItem.Text = Loc.Get("Menu.Beenden");
            toolsToolStripMenuItem.Text = Loc.Get("Menu.Tools");
            fileManagerToolStripMenuItem.Text = Loc.Get("Menu.DateiManager");
            spielinformationenToolStripMenuItem.Text = Loc.Get("Menu.Spielinformationen");
            resetToolStripMenuItem1.Text = Loc.Get("Menu.Reset");
            easyAntiCheatCacheLöschenToolStripMenuItem.Text = Loc.Get("Menu.EAC");
            shaderCacheLöschenToolStripMenuItem.Text = Loc.Get("Menu.Shader");
            updateCheckToolStripMenuItem.Text = Loc.Get("Menu.UpdateCheck");
            reportingToolStripMenuItem.Text = Loc.Get("Menu.Reporting");

            // Start‑Prüfung
            LBL_LiveTitle.Text = Loc.Get("Label.Live");
            LBL_PtuTitle.Text = Loc.Get("Label.Ptu");
            LBL_LiveKeymapFound.Caption = Loc.Get("Label.Keymap");
            LBL_LiveCharacterFound.Caption = Loc.Get("Label.Character");
            LBL_PtuKeymapFound.Caption = Loc.Get("Label.Keymap");
            LBL_PtuCharacterFound.Caption = Loc.Get("Label.Character");
            LBL_platformStatusValue.Caption = Loc.Get("Label.Plattform");
            LBL_puStatusValue.Caption = Loc.Get("Label.PU");
            LBL_electronicAccessStatusValue.Caption = Loc.Get("Label.EA");
            LBL_StatusLauncher.Caption = Loc.Get("Label.GameLauncher");
            label24.Text = Loc.Get("Settings.Label.Info");

            // Buttons
            RBTN_LiveSave.Text = Loc.Get("Btn.Sichern");
            RBTN_LiveReset.Text = Loc.Get("Btn.Zuruecksetzen");
            RBTN_LiveRestore.Text = Loc.Get("Btn.Restore");
            RBTN_LiveGameSetting.Text = Loc.Get("Btn.Spieleinstellungen");
            BTN_PtuSave.Text = Loc.Get("Btn.Sichern");
            RBTN_PtuReset.Text = Loc.Get("Btn.Zuruecksetzen");
            RBTN_PtuRestore.Text = Loc.Get("Btn.Restore");
            RBTN_PtuGameSetting.Text = Loc.Get("Btn.Spieleinstellungen");

            // Status‑Pills / Startzeile
            LBL_LiveKeymapFound.Text = Loc.Get("Status.Suchen");
            LBL_LiveCharacterFound.Text = Loc.Get("Status.Suchen");
            LBL_PtuKeymapFound.Text = Loc.Get("Status.Suchen");
            LBL_PtuCharacterFound.Text = Loc.Get("Status.Suchen");
            LBL_StatusLauncher.Text = Loc.Get("Status.Suchen");
            TSSL_DateTime.Text = Loc.Get("Status.Loading");

            // Launcher-Button
            LBC_Launcher.TextStopped = Loc.Get("Launcher.TextStopped");
            LBC_Launcher.TextLauncherRunning = Loc.Get("Launcher.TextLauncherRunning");
            LBC_Launcher.TextGameRunning = Loc.Get("Launcher.TextGameRunning");
        }

        /// <summary>
        /// Builds a language submenu with one item per supported code. Each item's Tag holds the
        /// code that OnLanguageSelected reads, and only the current language is checked.
        /// </summary>
        private void AddLanguageMenu()
        {
            var langMenu = new ToolStripMenuItem(Loc.Get("Menu.Sprache"));
            var langs = new[]
            {
                ("de", "Menu.Lang.de"),
                ("en", "Menu.Lang.en"),
                ("fr", "Menu.Lang.fr"),
                ("es", "Menu.Lang.es"),
            };
            foreach (var (code, key) in langs)
            {
                var item = new ToolStripMenuItem(Loc.Get(key))
                {
                    Tag = code,
                    Checked = code == Loc.CurrentLanguage
                };
                item.Click += OnLanguageSelected;
                langMenu.DropDownItems.Add(item);
            }
            // Index 2 places the submenu after the settings and logs entries and before the
            // separator and exit entry.
            anwendungToolStripMenuItem.DropDownItems.Insert(2, langMenu);
        }

        private void OnLanguageSelected(object? sender, EventArgs e)
        {
            // Ignores senders that are not menu items or have no string tag. Choosing the current
            // language again does nothing.
            if (sender is not ToolStripMenuItem item || item.Tag is not string code) return;
            if (code == Loc.CurrentLanguage) return;

            // Loads settings fresh from disk instead of using confsettings, changes only the
            // language and saves. Every other value is written back exactly as it was on disk.
            var settings = SettingsManager.Load();
            settings.GameSettings.Language = code;
            SettingsManager.Save(settings);
            Loc.SetLanguage(code);

            MessageBox.Show(Loc.Get("Msg.RestartText"), Loc.Get("Msg.RestartTitle"),
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Texts are applied only when the form is constructed, so the process restarts to show
            // the new language.
            Application.Restart();
        }

        #endregion

        /// <summary>
        /// Frees the container-owned timers; hints and the tray icon are disposed separately in
        /// OnFormClosed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. Docked controls are laid out from the last added inward: the
        /// menu, added last, takes the top and the status row goes below it, while the footer and
        /// then the dock fill the bottom. Inside the status row, the top strip, separator, second
        /// strip and bottom line stack the same way. Both timers are enabled here, and the Load
        /// handler is wired at the end. The cards are placed at fixed positions, which
        /// UpdateStatusRows later changes.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            menuStrip1 = new MenuStrip();
            anwendungToolStripMenuItem = new ToolStripMenuItem();
            einstellungenToolStripMenuItem = new ToolStripMenuItem();
            TSMI_Logs = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            beendenToolStripMenuItem = new ToolStripMenuItem();
            toolsToolStripMenuItem = new ToolStripMenuItem();
            fileManagerToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            spielinformationenToolStripMenuItem = new ToolStripMenuItem();
            resetToolStripMenuItem1 = new ToolStripMenuItem();
            easyAntiCheatCacheLöschenToolStripMenuItem = new ToolStripMenuItem();
            shaderCacheLöschenToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripMenuItem();
            updateCheckToolStripMenuItem = new ToolStripMenuItem();
            reportingToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            fehlerMeldenToolStripMenuItem = new ToolStripMenuItem();
            überToolStripMenuItem = new ToolStripMenuItem();
            PAN_StatusRow = new Panel();
            PAN_StatusLine = new Panel();
            PAN_StatusSep = new Panel();
            PAN_StatusTop = new Panel();
            FLP_StatusLauncher = new FlowLayoutPanel();
            FLP_StatusLeft = new FlowLayoutPanel();
            LBL_platformStatusValue = new StatusDot();
            LBL_puStatusValue = new StatusDot();
            LBL_electronicAccessStatusValue = new StatusDot();
            FLP_StatusRight = new FlowLayoutPanel();
            LBL_StatusLauncher = new StatusDot();
            LBL_GameGlassFile = new StatusDot();
            LBL_VoiceAttackFile = new StatusDot();
            CARD_Live = new RoundedPanel();
            LBL_LiveTitle = new Label();
            FLP_LivePills = new FlowLayoutPanel();
            LBL_LiveKeymapFound = new StatusPill();
            LBL_LiveCharacterFound = new StatusPill();
            RBTN_LiveSave = new RoundedButton();
            RBTN_LiveRestore = new RoundedButton();
            RBTN_LiveReset = new RoundedButton();
            RBTN_LiveGameSetting = new RoundedButton();
            CARD_Ptu = new RoundedPanel();
            LBL_PtuTitle = new Label();
            FLP_PtuPills = new FlowLayoutPanel();
            LBL_PtuKeymapFound = new StatusPill();
            LBL_PtuCharacterFound = new StatusPill();
            BTN_PtuSave = new RoundedButton();
            RBTN_PtuRestore = new RoundedButton();
            RBTN_PtuReset = new RoundedButton();
            RBTN_PtuGameSetting = new RoundedButton();
            PAN_Dock = new Panel();
            PAN_DockLine = new Panel();
            pictureBox1 = new PictureBox();
            label24 = new SectionLabel();
            RTB_MainHelpText = new RichTextBox();
            LBC_Launcher = new LauncherButtonControl();
            PAN_Footer = new Panel();
            TSSL_CopyRight = new Label();
            TSSL_Version = new Label();
            TSSL_DateTime = new Label();
            TMR_Clock = new System.Windows.Forms.Timer(components);
            TMR_LaunchTick = new System.Windows.Forms.Timer(components);
            menuStrip1.SuspendLayout();
            PAN_StatusRow.SuspendLayout();
            FLP_StatusLeft.SuspendLayout();
            FLP_StatusRight.SuspendLayout();
            CARD_Live.SuspendLayout();
            FLP_LivePills.SuspendLayout();
            CARD_Ptu.SuspendLayout();
            FLP_PtuPills.SuspendLayout();
            PAN_Dock.SuspendLayout();
            PAN_Footer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // menuStrip1
            // 
            menuStrip1.AutoSize = false;
            menuStrip1.BackColor = Theme.Bar;
            menuStrip1.Dock = DockStyle.Top;
            menuStrip1.Items.AddRange(new ToolStripItem[] { anwendungToolStripMenuItem, toolsToolStripMenuItem, resetToolStripMenuItem1, toolStripMenuItem1 });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Padding = new Padding(8, 0, 0, 0);
            menuStrip1.Size = new Size(920, 38);
            menuStrip1.TabIndex = 4;
            menuStrip1.Text = "menuStrip1";
            // 
            // anwendungToolStripMenuItem
            // 
            anwendungToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { einstellungenToolStripMenuItem, TSMI_Logs, toolStripSeparator1, beendenToolStripMenuItem });
            anwendungToolStripMenuItem.Font = Theme.Ui(10F, FontStyle.Regular);
            anwendungToolStripMenuItem.ForeColor = Theme.Muted;
            anwendungToolStripMenuItem.Name = "anwendungToolStripMenuItem";
            anwendungToolStripMenuItem.Padding = new Padding(12, 0, 12, 0);
            anwendungToolStripMenuItem.Size = new Size(106, 38);
            anwendungToolStripMenuItem.Text = "Anwendung";
            // 
            // einstellungenToolStripMenuItem
            // 
            einstellungenToolStripMenuItem.Name = "einstellungenToolStripMenuItem";
            einstellungenToolStripMenuItem.Size = new Size(180, 26);
            einstellungenToolStripMenuItem.Text = "Einstellungen";
            einstellungenToolStripMenuItem.Click += einstellungenToolStripMenuItem_Click;
            // 
            // TSMI_Logs
            // 
            TSMI_Logs.Name = "TSMI_Logs";
            TSMI_Logs.Size = new Size(180, 26);
            TSMI_Logs.Text = "Logs";
            TSMI_Logs.Click += TSMI_Logs_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(177, 6);
            // 
            // beendenToolStripMenuItem
            // 
            beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
            beendenToolStripMenuItem.Size = new Size(180, 26);
            beendenToolStripMenuItem.Text = "Beenden";
            beendenToolStripMenuItem.Click += beendenToolStripMenuItem_Click;
            // 
            // toolsToolStripMenuItem
            // 
            toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { fileManagerToolStripMenuItem, toolStripSeparator4, spielinformationenToolStripMenuItem });
            toolsToolStripMenuItem.Font = Theme.Ui(10F, FontStyle.Regular);
            toolsToolStripMenuItem.ForeColor = Theme.Muted;
            toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            toolsToolStripMenuItem.Padding = new Padding(12, 0, 12, 0);
            toolsToolStripMenuItem.Size = new Size(57, 38);
            toolsToolStripMenuItem.Text = "Tools";
            // 
            // fileManagerToolStripMenuItem
            // 
            fileManagerToolStripMenuItem.Name = "fileManagerToolStripMenuItem";
            fileManagerToolStripMenuItem.Size = new Size(213, 26);
            fileManagerToolStripMenuItem.Text = "Datei-Manager";
            fileManagerToolStripMenuItem.Click += TSM_FileManagerForm;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(210, 6);
            // 
            // spielinformationenToolStripMenuItem
            // 
            spielinformationenToolStripMenuItem.Enabled = false;
            spielinformationenToolStripMenuItem.Name = "spielinformationenToolStripMenuItem";
            spielinformationenToolStripMenuItem.Size = new Size(213, 26);
            spielinformationenToolStripMenuItem.Text = "Spielinformationen";
            // 
            // resetToolStripMenuItem1
            // 
            resetToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { easyAntiCheatCacheLöschenToolStripMenuItem, shaderCacheLöschenToolStripMenuItem });
            resetToolStripMenuItem1.Font = Theme.Ui(10F, FontStyle.Regular);
            resetToolStripMenuItem1.ForeColor = Theme.Muted;
            resetToolStripMenuItem1.Name = "resetToolStripMenuItem1";
            resetToolStripMenuItem1.Padding = new Padding(12, 0, 12, 0);
            resetToolStripMenuItem1.Size = new Size(60, 38);
            resetToolStripMenuItem1.Text = "Reset";
            // 
            // easyAntiCheatCacheLöschenToolStripMenuItem
            // 
            easyAntiCheatCacheLöschenToolStripMenuItem.Name = "easyAntiCheatCacheLöschenToolStripMenuItem";
            easyAntiCheatCacheLöschenToolStripMenuItem.Size = new Size(179, 26);
            easyAntiCheatCacheLöschenToolStripMenuItem.Text = "EasyAntiCheat";
            easyAntiCheatCacheLöschenToolStripMenuItem.Click += easyAntiCheatCacheLöschenToolStripMenuItem_Click;
            // 
            // shaderCacheLöschenToolStripMenuItem
            // 
            shaderCacheLöschenToolStripMenuItem.Name = "shaderCacheLöschenToolStripMenuItem";
            shaderCacheLöschenToolStripMenuItem.Size = new Size(179, 26);
            shaderCacheLöschenToolStripMenuItem.Text = "Shader";
            shaderCacheLöschenToolStripMenuItem.Click += shaderCacheLöschenToolStripMenuItem_Click;
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { updateCheckToolStripMenuItem, reportingToolStripMenuItem, toolStripSeparator2, fehlerMeldenToolStripMenuItem, überToolStripMenuItem });
            toolStripMenuItem1.Font = Theme.Ui(10F, FontStyle.Regular);
            toolStripMenuItem1.ForeColor = Theme.Muted;
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Padding = new Padding(12, 0, 12, 0);
            toolStripMenuItem1.Size = new Size(29, 38);
            toolStripMenuItem1.Text = "?";
            // 
            // updateCheckToolStripMenuItem
            // 
            updateCheckToolStripMenuItem.Name = "updateCheckToolStripMenuItem";
            updateCheckToolStripMenuItem.Size = new Size(210, 26);
            updateCheckToolStripMenuItem.Text = "Update Check";
            updateCheckToolStripMenuItem.Click += updateCheckToolStripMenuItem_Click;
            // 
            // reportingToolStripMenuItem
            // 
            reportingToolStripMenuItem.Name = "reportingToolStripMenuItem";
            reportingToolStripMenuItem.Size = new Size(210, 26);
            reportingToolStripMenuItem.Text = "Reporting";
            reportingToolStripMenuItem.Click += reportingToolStripMenuItem_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(207, 6);
            // 
            // fehlerMeldenToolStripMenuItem
            // 
            fehlerMeldenToolStripMenuItem.Enabled = false;
            fehlerMeldenToolStripMenuItem.Name = "fehlerMeldenToolStripMenuItem";
            fehlerMeldenToolStripMenuItem.Size = new Size(210, 26);
            fehlerMeldenToolStripMenuItem.Text = "Fehler melden";
            fehlerMeldenToolStripMenuItem.Visible = false;
            // 
            // überToolStripMenuItem
            // 
            überToolStripMenuItem.Name = "überToolStripMenuItem";
            überToolStripMenuItem.Size = new Size(210, 26);
            überToolStripMenuItem.Text = "Über...";
            überToolStripMenuItem.Visible = false;
            // 
            // PAN_StatusRow
            // 
            PAN_StatusRow.BackColor = Theme.Bg;
            PAN_StatusRow.Controls.Add(PAN_StatusLine);
            PAN_StatusRow.Controls.Add(FLP_StatusRight);
            PAN_StatusRow.Controls.Add(PAN_StatusSep);
            PAN_StatusRow.Controls.Add(PAN_StatusTop);
            PAN_StatusRow.Dock = DockStyle.Top;
            PAN_StatusRow.Location = new Point(0, 38);
            PAN_StatusRow.Name = "PAN_StatusRow";
            PAN_StatusRow.Size = new Size(920, 62);
            PAN_StatusRow.TabIndex = 7;
            // 
            // PAN_StatusLine
            // 
            PAN_StatusLine.BackColor = Theme.Separator;
            PAN_StatusLine.Dock = DockStyle.Bottom;
            PAN_StatusLine.Location = new Point(0, 61);
            PAN_StatusLine.Name = "PAN_StatusLine";
            PAN_StatusLine.Size = new Size(920, 1);
            PAN_StatusLine.TabIndex = 2;
            // 
            // PAN_StatusSep
            // 
            PAN_StatusSep.BackColor = Theme.Separator;
            PAN_StatusSep.Dock = DockStyle.Top;
            PAN_StatusSep.Location = new Point(0, 30);
            PAN_StatusSep.Name = "PAN_StatusSep";
            PAN_StatusSep.Size = new Size(920, 1);
            PAN_StatusSep.TabIndex = 3;
            // 
            // PAN_StatusTop
            // 
            PAN_StatusTop.BackColor = Color.Transparent;
            PAN_StatusTop.Controls.Add(FLP_StatusLeft);
            PAN_StatusTop.Controls.Add(FLP_StatusLauncher);
            PAN_StatusTop.Dock = DockStyle.Top;
            PAN_StatusTop.Location = new Point(0, 0);
            PAN_StatusTop.Name = "PAN_StatusTop";
            PAN_StatusTop.Size = new Size(920, 30);
            PAN_StatusTop.TabIndex = 4;
            // 
            // FLP_StatusLauncher
            // 
            FLP_StatusLauncher.AutoSize = true;
            FLP_StatusLauncher.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FLP_StatusLauncher.BackColor = Color.Transparent;
            FLP_StatusLauncher.Controls.Add(LBL_StatusLauncher);
            FLP_StatusLauncher.Dock = DockStyle.Right;
            FLP_StatusLauncher.Location = new Point(740, 0);
            FLP_StatusLauncher.Name = "FLP_StatusLauncher";
            FLP_StatusLauncher.Padding = new Padding(0, 7, 18, 0);
            FLP_StatusLauncher.Size = new Size(180, 30);
            FLP_StatusLauncher.TabIndex = 1;
            FLP_StatusLauncher.WrapContents = false;
            // 
            // FLP_StatusLeft
            // 
            FLP_StatusLeft.BackColor = Color.Transparent;
            FLP_StatusLeft.Controls.Add(LBL_platformStatusValue);
            FLP_StatusLeft.Controls.Add(LBL_puStatusValue);
            FLP_StatusLeft.Controls.Add(LBL_electronicAccessStatusValue);
            FLP_StatusLeft.Dock = DockStyle.Fill;
            FLP_StatusLeft.Location = new Point(0, 0);
            FLP_StatusLeft.Name = "FLP_StatusLeft";
            FLP_StatusLeft.Padding = new Padding(18, 7, 0, 0);
            FLP_StatusLeft.Size = new Size(920, 30);
            FLP_StatusLeft.TabIndex = 0;
            FLP_StatusLeft.WrapContents = false;
            // 
            // LBL_platformStatusValue
            // 
            LBL_platformStatusValue.Caption = "Plattform";
            LBL_platformStatusValue.Name = "LBL_platformStatusValue";
            LBL_platformStatusValue.Size = new Size(90, 16);
            LBL_platformStatusValue.TabIndex = 0;
            LBL_platformStatusValue.Text = "suchen...";
            // 
            // LBL_puStatusValue
            // 
            LBL_puStatusValue.Caption = "Persistent Universe";
            LBL_puStatusValue.Name = "LBL_puStatusValue";
            LBL_puStatusValue.Size = new Size(160, 16);
            LBL_puStatusValue.TabIndex = 1;
            LBL_puStatusValue.Text = "suchen...";
            // 
            // LBL_electronicAccessStatusValue
            // 
            LBL_electronicAccessStatusValue.Caption = "Electronic Access";
            LBL_electronicAccessStatusValue.Name = "LBL_electronicAccessStatusValue";
            LBL_electronicAccessStatusValue.Size = new Size(150, 16);
            LBL_electronicAccessStatusValue.TabIndex = 2;
            LBL_electronicAccessStatusValue.Text = "suchen...";
            // 
            // FLP_StatusRight
            // 
            FLP_StatusRight.BackColor = Color.Transparent;
            FLP_StatusRight.Controls.Add(LBL_GameGlassFile);
            FLP_StatusRight.Controls.Add(LBL_VoiceAttackFile);
            FLP_StatusRight.Dock = DockStyle.Top;
            FLP_StatusRight.Location = new Point(0, 31);
            FLP_StatusRight.Name = "FLP_StatusRight";
            FLP_StatusRight.Padding = new Padding(18, 7, 0, 0);
            FLP_StatusRight.Size = new Size(920, 30);
            FLP_StatusRight.TabIndex = 1;
            FLP_StatusRight.WrapContents = false;
            // 
            // LBL_StatusLauncher
            // 
            LBL_StatusLauncher.Caption = "Game Launcher";
            LBL_StatusLauncher.Margin = new Padding(0);
            LBL_StatusLauncher.Name = "LBL_StatusLauncher";
            LBL_StatusLauncher.ShowStatusText = true;
            LBL_StatusLauncher.Size = new Size(160, 16);
            LBL_StatusLauncher.TabIndex = 0;
            LBL_StatusLauncher.Text = "suchen...";
            // 
            // LBL_GameGlassFile
            // 
            LBL_GameGlassFile.Caption = "GameGlass";
            LBL_GameGlassFile.Name = "LBL_GameGlassFile";
            LBL_GameGlassFile.ShowStatusText = true;
            LBL_GameGlassFile.Size = new Size(130, 16);
            LBL_GameGlassFile.TabIndex = 1;
            LBL_GameGlassFile.Text = "suchen...";
            LBL_GameGlassFile.Visible = false;
            // 
            // LBL_VoiceAttackFile
            // 
            LBL_VoiceAttackFile.Caption = "VoiceAttack";
            LBL_VoiceAttackFile.Name = "LBL_VoiceAttackFile";
            LBL_VoiceAttackFile.ShowStatusText = true;
            LBL_VoiceAttackFile.Size = new Size(130, 16);
            LBL_VoiceAttackFile.TabIndex = 2;
            LBL_VoiceAttackFile.Text = "suchen...";
            LBL_VoiceAttackFile.Visible = false;
            // 
            // CARD_Live
            // 
            CARD_Live.AccentColor = Theme.Dim;
            CARD_Live.BackColor = Theme.Card;
            CARD_Live.Controls.Add(LBL_LiveTitle);
            CARD_Live.Controls.Add(FLP_LivePills);
            CARD_Live.Controls.Add(RBTN_LiveSave);
            CARD_Live.Controls.Add(RBTN_LiveRestore);
            CARD_Live.Controls.Add(RBTN_LiveReset);
            CARD_Live.Controls.Add(RBTN_LiveGameSetting);
            CARD_Live.GradientTop = Theme.CardTop;
            CARD_Live.Location = new Point(18, 118);
            CARD_Live.Name = "CARD_Live";
            CARD_Live.Size = new Size(433, 298);
            CARD_Live.TabIndex = 3;
            // 
            // LBL_LiveTitle
            // 
            LBL_LiveTitle.AutoSize = false;
            LBL_LiveTitle.BackColor = Color.Transparent;
            LBL_LiveTitle.Font = Theme.Ui(30F, FontStyle.Bold);
            LBL_LiveTitle.ForeColor = Theme.Text;
            LBL_LiveTitle.Location = new Point(20, 16);
            LBL_LiveTitle.Name = "LBL_LiveTitle";
            LBL_LiveTitle.Size = new Size(300, 56);
            LBL_LiveTitle.TabIndex = 9;
            LBL_LiveTitle.Text = "LIVE";
            // 
            // FLP_LivePills
            // 
            FLP_LivePills.BackColor = Color.Transparent;
            FLP_LivePills.Controls.Add(LBL_LiveKeymapFound);
            FLP_LivePills.Controls.Add(LBL_LiveCharacterFound);
            FLP_LivePills.Location = new Point(22, 86);
            FLP_LivePills.Name = "FLP_LivePills";
            FLP_LivePills.Size = new Size(389, 34);
            FLP_LivePills.TabIndex = 10;
            FLP_LivePills.WrapContents = false;
            // 
            // LBL_LiveKeymapFound
            // 
            LBL_LiveKeymapFound.Caption = "Keymap";
            LBL_LiveKeymapFound.Margin = new Padding(0, 0, 10, 0);
            LBL_LiveKeymapFound.Name = "LBL_LiveKeymapFound";
            LBL_LiveKeymapFound.Size = new Size(140, 26);
            LBL_LiveKeymapFound.TabIndex = 16;
            LBL_LiveKeymapFound.Text = "suchen...";
            // 
            // LBL_LiveCharacterFound
            // 
            LBL_LiveCharacterFound.Caption = "Character";
            LBL_LiveCharacterFound.Margin = new Padding(0, 0, 10, 0);
            LBL_LiveCharacterFound.Name = "LBL_LiveCharacterFound";
            LBL_LiveCharacterFound.Size = new Size(150, 26);
            LBL_LiveCharacterFound.TabIndex = 17;
            LBL_LiveCharacterFound.Text = "suchen...";
            // 
            // RBTN_LiveSave
            // 
            RBTN_LiveSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            RBTN_LiveSave.Font = Theme.Ui(10F, FontStyle.Regular);
            RBTN_LiveSave.Kind = ButtonKind.Primary;
            RBTN_LiveSave.Location = new Point(22, 232);
            RBTN_LiveSave.Name = "RBTN_LiveSave";
            RBTN_LiveSave.Size = new Size(123, 44);
            RBTN_LiveSave.TabIndex = 33;
            RBTN_LiveSave.Text = "Sichern";
            RBTN_LiveSave.UseVisualStyleBackColor = false;
            RBTN_LiveSave.Click += RBTN_LiveSave_Click;
            // 
            // RBTN_LiveRestore
            // 
            RBTN_LiveRestore.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            RBTN_LiveRestore.Font = Theme.Ui(10F, FontStyle.Regular);
            RBTN_LiveRestore.Kind = ButtonKind.Outline;
            RBTN_LiveRestore.Location = new Point(155, 232);
            RBTN_LiveRestore.Name = "RBTN_LiveRestore";
            RBTN_LiveRestore.Size = new Size(123, 44);
            RBTN_LiveRestore.TabIndex = 34;
            RBTN_LiveRestore.Text = "Restore";
            RBTN_LiveRestore.UseVisualStyleBackColor = false;
            RBTN_LiveRestore.Click += RBTN_LiveRestore_Click;
            // 
            // RBTN_LiveReset
            // 
            RBTN_LiveReset.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            RBTN_LiveReset.Font = Theme.Ui(9.5F, FontStyle.Regular);
            RBTN_LiveReset.Kind = ButtonKind.Neutral;
            RBTN_LiveReset.Location = new Point(288, 232);
            RBTN_LiveReset.Name = "RBTN_LiveReset";
            RBTN_LiveReset.Size = new Size(123, 44);
            RBTN_LiveReset.TabIndex = 35;
            RBTN_LiveReset.Text = "Zurücksetzen";
            RBTN_LiveReset.UseVisualStyleBackColor = false;
            RBTN_LiveReset.Click += RBTN_LiveReset_Click;
            // 
            // RBTN_LiveGameSetting
            // 
            RBTN_LiveGameSetting.Enabled = false;
            RBTN_LiveGameSetting.Location = new Point(22, 200);
            RBTN_LiveGameSetting.Name = "RBTN_LiveGameSetting";
            RBTN_LiveGameSetting.Size = new Size(206, 42);
            RBTN_LiveGameSetting.TabIndex = 36;
            RBTN_LiveGameSetting.Text = "Spieleinstellungen";
            RBTN_LiveGameSetting.UseVisualStyleBackColor = false;
            RBTN_LiveGameSetting.Visible = false;
            // 
            // CARD_Ptu
            // 
            CARD_Ptu.AccentColor = Theme.Dim;
            CARD_Ptu.BackColor = Theme.Card;
            CARD_Ptu.Controls.Add(LBL_PtuTitle);
            CARD_Ptu.Controls.Add(FLP_PtuPills);
            CARD_Ptu.Controls.Add(BTN_PtuSave);
            CARD_Ptu.Controls.Add(RBTN_PtuRestore);
            CARD_Ptu.Controls.Add(RBTN_PtuReset);
            CARD_Ptu.Controls.Add(RBTN_PtuGameSetting);
            CARD_Ptu.Location = new Point(469, 118);
            CARD_Ptu.Name = "CARD_Ptu";
            CARD_Ptu.Size = new Size(433, 298);
            CARD_Ptu.TabIndex = 6;
            // 
            // LBL_PtuTitle
            // 
            LBL_PtuTitle.AutoSize = false;
            LBL_PtuTitle.BackColor = Color.Transparent;
            LBL_PtuTitle.Font = Theme.Ui(30F, FontStyle.Bold);
            LBL_PtuTitle.ForeColor = Theme.Text;
            LBL_PtuTitle.Location = new Point(20, 16);
            LBL_PtuTitle.Name = "LBL_PtuTitle";
            LBL_PtuTitle.Size = new Size(300, 56);
            LBL_PtuTitle.TabIndex = 27;
            LBL_PtuTitle.Text = "PTU";
            // 
            // FLP_PtuPills
            // 
            FLP_PtuPills.BackColor = Color.Transparent;
            FLP_PtuPills.Controls.Add(LBL_PtuKeymapFound);
            FLP_PtuPills.Controls.Add(LBL_PtuCharacterFound);
            FLP_PtuPills.Location = new Point(22, 86);
            FLP_PtuPills.Name = "FLP_PtuPills";
            FLP_PtuPills.Size = new Size(389, 34);
            FLP_PtuPills.TabIndex = 28;
            FLP_PtuPills.WrapContents = false;
            // 
            // LBL_PtuKeymapFound
            // 
            LBL_PtuKeymapFound.Caption = "Keymap";
            LBL_PtuKeymapFound.Margin = new Padding(0, 0, 10, 0);
            LBL_PtuKeymapFound.Name = "LBL_PtuKeymapFound";
            LBL_PtuKeymapFound.Size = new Size(140, 26);
            LBL_PtuKeymapFound.TabIndex = 34;
            LBL_PtuKeymapFound.Text = "suchen...";
            // 
            // LBL_PtuCharacterFound
            // 
            LBL_PtuCharacterFound.Caption = "Character";
            LBL_PtuCharacterFound.Margin = new Padding(0, 0, 10, 0);
            LBL_PtuCharacterFound.Name = "LBL_PtuCharacterFound";
            LBL_PtuCharacterFound.Size = new Size(150, 26);
            LBL_PtuCharacterFound.TabIndex = 35;
            LBL_PtuCharacterFound.Text = "suchen...";
            // 
            // BTN_PtuSave
            // 
            BTN_PtuSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BTN_PtuSave.Font = Theme.Ui(10F, FontStyle.Regular);
            BTN_PtuSave.Kind = ButtonKind.Primary;
            BTN_PtuSave.Location = new Point(22, 232);
            BTN_PtuSave.Name = "BTN_PtuSave";
            BTN_PtuSave.Size = new Size(123, 44);
            BTN_PtuSave.TabIndex = 33;
            BTN_PtuSave.Text = "Sichern";
            BTN_PtuSave.UseVisualStyleBackColor = false;
            BTN_PtuSave.Click += BTN_PtuSave_Click;
            // 
            // RBTN_PtuRestore
            // 
            RBTN_PtuRestore.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            RBTN_PtuRestore.Font = Theme.Ui(10F, FontStyle.Regular);
            RBTN_PtuRestore.Kind = ButtonKind.Outline;
            RBTN_PtuRestore.Location = new Point(155, 232);
            RBTN_PtuRestore.Name = "RBTN_PtuRestore";
            RBTN_PtuRestore.Size = new Size(123, 44);
            RBTN_PtuRestore.TabIndex = 34;
            RBTN_PtuRestore.Text = "Restore";
            RBTN_PtuRestore.UseVisualStyleBackColor = false;
            RBTN_PtuRestore.Click += RBTN_PtuRestore_Click;
            // 
            // RBTN_PtuReset
            // 
            RBTN_PtuReset.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            RBTN_PtuReset.Font = Theme.Ui(9.5F, FontStyle.Regular);
            RBTN_PtuReset.Kind = ButtonKind.Neutral;
            RBTN_PtuReset.Location = new Point(288, 232);
            RBTN_PtuReset.Name = "RBTN_PtuReset";
            RBTN_PtuReset.Size = new Size(123, 44);
            RBTN_PtuReset.TabIndex = 35;
            RBTN_PtuReset.Text = "Zurücksetzen";
            RBTN_PtuReset.UseVisualStyleBackColor = false;
            RBTN_PtuReset.Click += RBTN_PtuReset_Click;
            // 
            // RBTN_PtuGameSetting
            // 
            RBTN_PtuGameSetting.Enabled = false;
            RBTN_PtuGameSetting.Location = new Point(22, 200);
            RBTN_PtuGameSetting.Name = "RBTN_PtuGameSetting";
            RBTN_PtuGameSetting.Size = new Size(206, 42);
            RBTN_PtuGameSetting.TabIndex = 36;
            RBTN_PtuGameSetting.Text = "Spieleinstellungen";
            RBTN_PtuGameSetting.UseVisualStyleBackColor = false;
            RBTN_PtuGameSetting.Visible = false;
            // 
            // PAN_Dock
            // 
            PAN_Dock.BackColor = Theme.Bar;
            PAN_Dock.Controls.Add(pictureBox1);
            PAN_Dock.Controls.Add(label24);
            PAN_Dock.Controls.Add(RTB_MainHelpText);
            PAN_Dock.Controls.Add(LBC_Launcher);
            PAN_Dock.Controls.Add(PAN_DockLine);
            PAN_Dock.Dock = DockStyle.Bottom;
            PAN_Dock.Location = new Point(0, 434);
            PAN_Dock.Name = "PAN_Dock";
            PAN_Dock.Size = new Size(920, 86);
            PAN_Dock.TabIndex = 8;
            // 
            // PAN_DockLine
            // 
            PAN_DockLine.BackColor = Theme.Separator;
            PAN_DockLine.Dock = DockStyle.Top;
            PAN_DockLine.Location = new Point(0, 0);
            PAN_DockLine.Name = "PAN_DockLine";
            PAN_DockLine.Size = new Size(920, 1);
            PAN_DockLine.TabIndex = 5;
            // 
            // pictureBox1
            // 
            pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            pictureBox1.BackColor = Color.Transparent;
            pictureBox1.Cursor = Cursors.Hand;
            pictureBox1.Image = Properties.Resources.MadeByTheCommunity_Black;
            pictureBox1.Location = new Point(18, 8);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(70, 70);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 3;
            pictureBox1.TabStop = false;
            // 
            // label24
            // 
            label24.Location = new Point(106, 10);
            label24.Name = "label24";
            label24.Size = new Size(200, 18);
            label24.TabIndex = 2;
            label24.Text = "Info";
            // 
            // RTB_MainHelpText
            // 
            RTB_MainHelpText.BackColor = Theme.Bar;
            RTB_MainHelpText.BorderStyle = BorderStyle.None;
            RTB_MainHelpText.Font = Theme.Mono(8.25F);
            RTB_MainHelpText.ForeColor = Theme.Muted;
            RTB_MainHelpText.Location = new Point(106, 30);
            RTB_MainHelpText.Name = "RTB_MainHelpText";
            RTB_MainHelpText.ReadOnly = true;
            RTB_MainHelpText.ScrollBars = RichTextBoxScrollBars.Vertical;
            RTB_MainHelpText.Size = new Size(510, 48);
            RTB_MainHelpText.TabIndex = 4;
            RTB_MainHelpText.Text = "";
            // 
            // LBC_Launcher
            // 
            LBC_Launcher.Anchor = AnchorStyles.Right;
            LBC_Launcher.Cursor = Cursors.Hand;
            LBC_Launcher.Font = Theme.Ui(15F, FontStyle.Bold);
            LBC_Launcher.Location = new Point(642, 15);
            LBC_Launcher.Name = "LBC_Launcher";
            LBC_Launcher.Size = new Size(260, 58);
            LBC_Launcher.TabIndex = 0;
            LBC_Launcher.LauncherClicked += LBC_Launcher_LauncherClicked;
            // 
            // PAN_Footer
            // 
            PAN_Footer.BackColor = Theme.Bar;
            PAN_Footer.Controls.Add(TSSL_CopyRight);
            PAN_Footer.Controls.Add(TSSL_Version);
            PAN_Footer.Controls.Add(TSSL_DateTime);
            PAN_Footer.Dock = DockStyle.Bottom;
            PAN_Footer.Location = new Point(0, 520);
            PAN_Footer.Name = "PAN_Footer";
            PAN_Footer.Size = new Size(920, 24);
            PAN_Footer.TabIndex = 5;
            // 
            // TSSL_CopyRight
            // 
            TSSL_CopyRight.Font = Theme.Ui(8F, FontStyle.Regular);
            TSSL_CopyRight.ForeColor = Theme.Dim;
            TSSL_CopyRight.Location = new Point(18, 0);
            TSSL_CopyRight.Name = "TSSL_CopyRight";
            TSSL_CopyRight.Size = new Size(280, 24);
            TSSL_CopyRight.TabIndex = 0;
            TSSL_CopyRight.Text = "(C) 2026 by Velmerex";
            TSSL_CopyRight.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // TSSL_Version
            // 
            TSSL_Version.Anchor = AnchorStyles.Top;
            TSSL_Version.Font = Theme.Ui(8F, FontStyle.Regular);
            TSSL_Version.ForeColor = Theme.Dim;
            TSSL_Version.Location = new Point(320, 0);
            TSSL_Version.Name = "TSSL_Version";
            TSSL_Version.Size = new Size(280, 24);
            TSSL_Version.TabIndex = 1;
            TSSL_Version.Text = "Version 0.1.0";
            TSSL_Version.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // TSSL_DateTime
            // 
            TSSL_DateTime.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            TSSL_DateTime.Font = Theme.Ui(8F, FontStyle.Regular);
            TSSL_DateTime.ForeColor = Theme.Dim;
            TSSL_DateTime.Location = new Point(602, 0);
            TSSL_DateTime.Name = "TSSL_DateTime";
            TSSL_DateTime.Size = new Size(300, 24);
            TSSL_DateTime.TabIndex = 2;
            TSSL_DateTime.Text = "Loading...";
            TSSL_DateTime.TextAlign = ContentAlignment.MiddleRight;
            // 
            // TMR_Clock
            // 
            TMR_Clock.Enabled = true;
            TMR_Clock.Interval = 250;
            TMR_Clock.Tick += TMR_Clock_Tick;
            // 
            // TMR_LaunchTick
            // 
            TMR_LaunchTick.Enabled = true;
            TMR_LaunchTick.Interval = 5000;
            TMR_LaunchTick.Tick += TMR_LaunchTick_Tick;
            // 
            // Main
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Theme.Bg;
            ClientSize = new Size(920, 544);
            Controls.Add(CARD_Live);
            Controls.Add(CARD_Ptu);
            Controls.Add(PAN_Dock);
            Controls.Add(PAN_Footer);
            Controls.Add(PAN_StatusRow);
            Controls.Add(menuStrip1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            MaximizeBox = false;
            Name = "Main";
            Text = "Lama's Launcher";
            Load += Main_Load;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            PAN_StatusRow.ResumeLayout(false);
            PAN_StatusRow.PerformLayout();
            FLP_StatusLeft.ResumeLayout(false);
            FLP_StatusRight.ResumeLayout(false);
            CARD_Live.ResumeLayout(false);
            CARD_Live.PerformLayout();
            FLP_LivePills.ResumeLayout(false);
            CARD_Ptu.ResumeLayout(false);
            CARD_Ptu.PerformLayout();
            FLP_PtuPills.ResumeLayout(false);
            PAN_Dock.ResumeLayout(false);
            PAN_Footer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
