// Der Einstellungsdialog (Anwendung → Einstellungen) über Main, mit Setup von GameGlass und VoiceAttack.
// Monos Ordner-, Datei- und Meldungsdialoge beantwortet der Test, solange sie offen sind.
using System.Diagnostics;
using System.Windows.Forms;
using DalbeRio.Classes;
using DalbeRio.Windows;
using NLog;

namespace DalbeRio.Tests;

public class SettingsDialogTests
{
    /// <summary>
    /// Only the FolderPath section is filled in. PTU, backup and launcher default to empty, so a
    /// test that passes only the live folder leaves those three unset.
    /// </summary>
    private static SettingsRoot Settings(string live, string ptu = "", string backup = "", string launcher = "") =>
        new() { FolderPath = { LiveFolder = live, PtuFolder = ptu, BackupFolder = backup, Launcher = launcher } };

    /// <summary>Spielordner mit Bin64/StarCitizen.exe.</summary>
    private static string Game()
    {
        var dir = TestEnv.NewDir();
        Directory.CreateDirectory(Path.Combine(dir, "Bin64"));
        // An empty file is enough here. The game-folder button refuses a folder that lacks
        // Bin64/StarCitizen.exe, as the refusal test shows with a bare directory.
        File.WriteAllText(Path.Combine(dir, "Bin64", "StarCitizen.exe"), "");
        return dir;
    }

    /// <summary>
    /// Starts Main with these settings, clicks the settings menu item and runs body while
    /// MainSettings is open. Modal.Run closes the dialog and then Main afterwards, even when body
    /// throws.
    /// </summary>
    private static void Run(SettingsRoot settings, Func<Main, MainSettings, Task> body) => Modal.Run(settings, "einstellungenToolStripMenuItem", body);

    /// <summary>
    /// This overload is for bodies that need neither Main nor an await. It wraps the action into an
    /// already completed task.
    /// </summary>
    private static void Run(SettingsRoot settings, Action<MainSettings> body) =>
        Run(settings, (_, dialog) => { body(dialog); return Task.CompletedTask; });

    /// <summary>
    /// Find searches the whole control tree and uses Single. A control that was renamed or
    /// duplicated therefore fails the test instead of being skipped.
    /// </summary>
    private static string Text(Control dialog, string name) => Ui.Find<Control>(dialog, name).Text;

    /// <summary>
    /// The dialog writes its success and refusal messages into this rich text box, so tests read
    /// their outcome from it.
    /// </summary>
    private static string Info(Control dialog) => Text(dialog, "RTB_SettingsHelpText");

    /// <summary>
    /// PerformClick runs the handler at once on the UI thread. Only work the handler starts in the
    /// background, such as setups, needs polling afterwards.
    /// </summary>
    private static void Click(Control dialog, string name) => Ui.Find<Button>(dialog, name).PerformClick();

    /// <summary>
    /// Setting Checked raises CheckedChanged as a user tick would. Boxes that depend on it update
    /// too, as the start boxes do when their switch box changes.
    /// </summary>
    private static void Tick(Control dialog, string name, bool on = true) => Ui.Find<CheckBox>(dialog, name).Checked = on;

    /// <summary>(Checked, Enabled) eines Kästchens.</summary>
    private static (bool, bool) Box(Control dialog, string name)
    {
        // Returning both flags as one tuple lets a single Assert.Equal check state and
        // availability together.
        var box = Ui.Find<CheckBox>(dialog, name);
        return (box.Checked, box.Enabled);
    }

    [Fact]
    public void Dialog_ShowsSavedSettings_BoxesFollowInstalledAndSwitchedOnApps()
    {
        // Every path is a fresh directory. Only the GameGlass folder gets an executable, so
        // GameGlass counts as installed while VoiceAttack does not.
        string live = Game(), ptu = Game(), backup = TestEnv.NewDir(), launcher = TestEnv.NewDir(), gg = TestEnv.NewDir();
        TestEnv.CopyHostApp(gg, "GameGlass Hub.exe");
        var settings = Settings(live, ptu, backup, launcher);
        settings.GameSettings.HintsEnabled = false;
        // The channel is stored in lowercase, yet the combo shows "Beta" below, so the dialog maps
        // the stored word to its display entry.
        settings.GameSettings.UpdateChannel = "beta";
        settings.GameGlass = new() { Gameglass = gg, CheckGameglass = true };
        // VoiceAttack ist eingeschaltet, liegt aber nicht im Ordner.
        settings.VoiceAttack = new() { Voiceattack = TestEnv.NewDir(), CheckVoiceAttack = true, StartVoiceAttack = true };
        Run(settings, dialog =>
        {
            // The dialog opens on the live channel, so the game-folder box shows the live folder
            // rather than the PTU one.
            Assert.Equal((live, launcher, backup, gg),
                (Text(dialog, "TXB_GameFolderPath"), Text(dialog, "TXB_LauncherPath"), Text(dialog, "TXT_BackupFolder"), Text(dialog, "TXB_GameGlassPath")));
            // Changing the channel combo swaps the game-folder box to that channel's stored
            // folder.
            Ui.Find<ComboBox>(dialog, "CMB_GameChannel").SelectedItem = "PTU";
            Assert.Equal(ptu, Text(dialog, "TXB_GameFolderPath"));
            Assert.Equal("Beta", Ui.Find<ComboBox>(dialog, "CMB_UpdateChannel").SelectedItem);
            // WriteLog was never set in this test, yet its box is checked. HintsEnabled shows the
            // saved false.
            Assert.Equal((true, false), (Box(dialog, "CHK_WriteLogfile").Item1, Box(dialog, "CHB_HintsEnabled").Item1));

            // GameGlass is installed and switched on, so its switch box is ticked and enabled. The
            // start box is enabled but unticked, because StartGameglassLauncher was not set.
            Assert.Equal((true, true), Box(dialog, "CHK_SwitchGameGlass"));
            Assert.Equal((false, true), Box(dialog, "CHK_StartGameGlass"));
            // VoiceAttack is switched on but its folder is empty. Both boxes keep their saved
            // ticks but are disabled.
            Assert.Equal((true, false), Box(dialog, "CHK_SwitchVoiceAttack"));
            Assert.Equal((true, false), Box(dialog, "CHK_StartVoiceAttack"));
            // Unticking the switch box both clears and disables the dependent start box.
            Tick(dialog, "CHK_SwitchGameGlass", false);
            Assert.Equal((false, false), Box(dialog, "CHK_StartGameGlass"));
        });
    }

    [Fact]
    public void SetButtons_StoreGameFolderForChannel_LauncherFolder_AndBackupFolder()
    {
        string live = Game(), ptu = Game(), backup = TestEnv.NewDir(), launcher = TestEnv.NewDir();
        // The copy is named like the launcher executable. The dialog is then expected to store the
        // folder containing it, not the file path.
        var launcherExe = TestEnv.CopyHostApp(launcher, "RSI Launcher.exe");
        Run(Settings(live), dialog =>
        {
            Ui.Find<ComboBox>(dialog, "CMB_GameChannel").SelectedItem = "PTU";
            // Each answerer lives only for its own click. PickFolder walks Mono's folder tree to
            // ptu and presses OK, and because PTU is the selected channel the folder lands in the
            // PTU slot.
            using (Modal.Answer(f => Modal.PickFolder(f, ptu))) Click(dialog, "RBTN_SetGameFolder");
            using (Modal.Answer(f => Modal.PickFile(f, launcherExe))) Click(dialog, "RBTN_SetLauncherFolder");
            using (Modal.Answer(f => Modal.PickFolder(f, backup))) Click(dialog, "RBTN_SetBackupFolder");
            // The launcher box holds the folder of the picked executable, so launcher is expected
            // here rather than launcherExe.
            Assert.Equal((ptu, launcher, backup), (Text(dialog, "TXB_GameFolderPath"), Text(dialog, "TXB_LauncherPath"), Text(dialog, "TXT_BackupFolder")));

            Click(dialog, "RBTN_SaveClose");
            var saved = SettingsManager.Load().FolderPath;
            // Live still holds its original folder while PTU holds the picked one. The set button
            // only wrote the slot of the selected channel.
            Assert.Equal((live, ptu, launcher, backup), (saved.LiveFolder, saved.PtuFolder, saved.Launcher, saved.BackupFolder));
        });
    }

    [Fact]
    public void SetButtons_RefuseFolderWithoutStarCitizenExe_AndUnwritableBackup()
    {
        string live = Game(), backup = TestEnv.NewDir(), noGame = TestEnv.NewDir();
        Run(Settings(live, backup: backup), dialog =>
        {
            // noGame has no Bin64/StarCitizen.exe. The refusal goes to the help text, and the box
            // keeps the live folder.
            using (Modal.Answer(f => Modal.PickFolder(f, noGame))) Click(dialog, "RBTN_SetGameFolder");
            Assert.Contains(Loc.Get("Settings.Msg.InvalidGame"), Info(dialog));
            Assert.Equal(live, Text(dialog, "TXB_GameFolderPath"));

            // /proc nimmt auch für root keine Datei an.
            using var answer = Modal.Answer(f => f.Controls.OfType<TreeView>().Any() ? Modal.PickFolder(f, "/proc") : DialogResult.OK);
            Click(dialog, "RBTN_SetBackupFolder");
            // Texts records each dialog in the order it opened, so the last entry is the message
            // box that reports the unwritable folder.
            Assert.Contains(Loc.Get("Settings.Msg.NotWritable"), answer.Texts.Last());
            Assert.Equal(backup, Text(dialog, "TXT_BackupFolder"));
        });
    }

    [Fact]
    public void SaveAndClose_WritesSettingsJson_AndMainReloadsAtOnce()
    {
        // Both apps are installed but switched off at the start, so Main hides their status dots
        // until the settings are saved.
        string gg = TestEnv.NewDir(), va = TestEnv.NewDir();
        TestEnv.CopyHostApp(gg, "GameGlass Hub.exe");
        TestEnv.CopyHostApp(va, "VoiceAttack.exe");
        var settings = Settings(Game());
        settings.GameGlass.Gameglass = gg;
        settings.VoiceAttack.Voiceattack = va;
        Run(settings, (main, dialog) =>
        {
            // These dots belong to Main, not the dialog. The test checks that Main applies the
            // saved settings without a restart.
            StatusDot ggDot = Ui.Find<StatusDot>(main, "LBL_GameGlassFile"), vaDot = Ui.Find<StatusDot>(main, "LBL_VoiceAttackFile");
            Assert.False(ggDot.Visible || vaDot.Visible);
            Tick(dialog, "CHK_SwitchGameGlass");
            Tick(dialog, "CHK_SwitchVoiceAttack");
            Tick(dialog, "CHK_StartVoiceAttack");
            // Switching the logfile off sets the NLog global threshold to Off once saved. The
            // finally block turns logging back on so later tests are not left without it.
            Tick(dialog, "CHK_WriteLogfile", false);
            Tick(dialog, "CHB_HintsEnabled", false);
            Ui.Find<ComboBox>(dialog, "CMB_UpdateChannel").SelectedItem = "Beta";
            try
            {
                Click(dialog, "RBTN_SaveClose");
                Assert.False(dialog.Visible);
                var saved = SettingsManager.Load();
                // The GameGlass start flag stays false because only its switch box was ticked.
                // VoiceAttack had both of its boxes ticked.
                Assert.Equal((true, false, true, true), (saved.GameGlass.CheckGameglass, saved.GameGlass.StartGameglassLauncher, saved.VoiceAttack.CheckVoiceAttack, saved.VoiceAttack.StartVoiceAttack));
                // The combo entry "Beta" is saved as the lowercase "beta" that the first test
                // loads.
                Assert.Equal((false, false, "beta"), (saved.GameSettings.WriteLog, saved.GameSettings.HintsEnabled, saved.GameSettings.UpdateChannel));

                // GameGlass is switched on without autostart, so its dot shows the manual-start
                // text. VoiceAttack has autostart, so its dot shows the autostart text.
                Assert.Equal((true, Loc.Get("Status.ManuellStart")), (ggDot.Visible, ggDot.Text));
                Assert.Equal((true, Loc.Get("Status.Autostart")), (vaDot.Visible, vaDot.Text));
                Assert.Equal(LogLevel.Off, LogManager.GlobalThreshold);
            }
            finally { Main.LoggingControl.Apply(true); }
            return Task.CompletedTask;
        });
    }

    [Fact]
    public void Setup_InstallsIntoSubfolder_SwitchesAppOn_ThenSaysAlreadyInstalled()
    {
        // The parent folder name contains a space, so the install runs into a path with a space in
        // it.
        string parent = Path.Combine(TestEnv.NewDir(), "Meine Programme");
        Directory.CreateDirectory(parent);
        // The server hands out the HostApp as setup.exe, and both download variables point to it.
        // Both apps are therefore installed from the same file.
        using var server = new FileServer();
        File.Copy(TestEnv.HostApp, Path.Combine(server.Dir, "setup.exe"));
        Environment.SetEnvironmentVariable("LAMA_GAMEGLASS_URL", server.Url + "setup.exe");
        Environment.SetEnvironmentVariable("LAMA_VOICEATTACK_URL", server.Url + "setup.exe");
        Run(Settings(Game()), async (_, dialog) =>
        {
            foreach (var (app, key, exe) in new[] { ("GameGlass", "GG", "GameGlass Hub.exe"), ("VoiceAttack", "VA", "VoiceAttack.exe") })
            {
                // This names the file the installer run leaves behind. Each loop pass sets it to
                // that app's executable, so the installed program is found afterwards.
                Environment.SetEnvironmentVariable("HOSTAPP_INSTALLS", exe);
                // The setup installs into a subfolder named after the app under the picked parent.
                // The path, file and box asserts below check exactly that.
                using (Modal.Answer(f => Modal.PickFolder(f, parent))) Click(dialog, "RBTN_Setup" + app);
                // The install runs asynchronously. Until yields between polls, so the dialog's
                // message loop keeps processing while waiting for the success message.
                await Modal.Until(() => Info(dialog).Contains(Loc.Get($"Settings.Msg.{key}InstallSuccess")));
                Assert.True(File.Exists(Path.Combine(parent, app, exe)));
                Assert.Equal(Path.Combine(parent, app), Text(dialog, $"TXB_{app}Path"));
                Assert.Equal((true, true), Box(dialog, "CHK_Switch" + app));
                Assert.Equal((true, true), Box(dialog, "CHK_Start" + app));

                // No answerer is active, so this click has to finish without opening a folder
                // dialog. It only reports that the app is already installed.
                Click(dialog, "RBTN_Setup" + app);
                Assert.EndsWith(Loc.Get($"Settings.Msg.{key}AlreadyInstalled"), Info(dialog).TrimEnd());
            }
            Click(dialog, "RBTN_SaveClose");
            var saved = SettingsManager.Load();
            Assert.Equal((Path.Combine(parent, "GameGlass"), true, true), (saved.GameGlass.Gameglass, saved.GameGlass.CheckGameglass, saved.GameGlass.StartGameglassLauncher));
            Assert.Equal((Path.Combine(parent, "VoiceAttack"), true, true), (saved.VoiceAttack.Voiceattack, saved.VoiceAttack.CheckVoiceAttack, saved.VoiceAttack.StartVoiceAttack));
        });
    }

    [Fact]
    public void Setup_ReportsExitCodeWhenProgramMissing_AndFailedDownload()
    {
        string parent = TestEnv.NewDir();
        using var server = new FileServer();
        File.Copy(TestEnv.HostApp, Path.Combine(server.Dir, "setup.exe"));
        Environment.SetEnvironmentVariable("LAMA_VOICEATTACK_URL", server.Url + "setup.exe");
        // The VoiceAttack URL serves a real file. The GameGlass URL names a file the server does
        // not have, so that download fails.
        Environment.SetEnvironmentVariable("LAMA_GAMEGLASS_URL", server.Url + "fehlt.exe");
        // Der Installer läuft durch, legt aber kein VoiceAttack.exe an.
        Environment.SetEnvironmentVariable("HOSTAPP_INSTALLS", "setup.log");
        Run(Settings(Game()), async (_, dialog) =>
        {
            using (Modal.Answer(f => Modal.PickFolder(f, parent))) Click(dialog, "RBTN_SetupVoiceAttack");
            // The installer exits with 0 but never creates VoiceAttack.exe. The dialog still
            // reports a failure and includes that exit code.
            await Modal.Until(() => Info(dialog).Contains(string.Format(Loc.Get("Settings.Msg.InstallFailed"), 0)));
            Assert.Equal((false, false), Box(dialog, "CHK_SwitchVoiceAttack"));
            // After the failed install nothing is switched on, and the path box stays empty.
            Assert.Equal("", Text(dialog, "TXB_VoiceAttackPath"));

            using (Modal.Answer(f => Modal.PickFolder(f, parent))) Click(dialog, "RBTN_SetupGameGlass");
            await Modal.Until(() => Info(dialog).Contains(Loc.Get("Settings.Msg.GGInstallError")));
            Assert.Equal((false, false), Box(dialog, "CHK_SwitchGameGlass"));
            // After a failed download the progress bar is hidden and the setup button is enabled
            // again, so the setup can be retried.
            Assert.False(Ui.Find<ProgressBar>(dialog, "PGB_GameGlassInstall").Visible);
            Assert.True(Ui.Find<Button>(dialog, "RBTN_SetupGameGlass").Enabled);
        });
    }
}

/// <summary>
/// Öffnet Main (MainWindow.Open), wählt den Menüeintrag und bedient das modale Fenster aus dem Test heraus;
/// beantwortet Monos eigene Ordner- und Dateidialoge (verwaltete Formulare, offen in Application.OpenForms).
/// </summary>
internal static class Modal
{
    /// <summary>
    /// ShowDialog blockiert: der Menüklick läuft daher nach diesem Schritt, der Rumpf in der Schleife des Fensters.
    /// Fenster und Main werden danach immer geschlossen, sonst käme der Test nie zurück.
    /// </summary>
    public static void Run<T>(SettingsRoot settings, string menuItem, Func<Main, T, Task> body) where T : Form => Ui.Run(async () =>
    {
        // MainWindow.Open shows Main with these settings. Main is closed in the outer finally,
        // whatever the body does.
        var main = MainWindow.Open(settings);
        var closed = new TaskCompletionSource<bool>();
        // The click is queued, so it runs only after this method reaches its first await.
        // ShowDialog inside the click blocks until the dialog closes, and only then is closed
        // completed. Meanwhile the body runs inside the dialog's modal loop.
        main.BeginInvoke(new Action(() => { Ui.MenuItem(main, menuItem).PerformClick(); closed.SetResult(true); }));
        try
        {
            await Until(() => Application.OpenForms.OfType<T>().Any(f => f.Visible));
            // Single requires exactly one open form of type T, so a second leftover dialog fails
            // the test.
            var form = Application.OpenForms.OfType<T>().Single();
            try { await body(main, form); }
            finally
            {
                // Closing the dialog ends ShowDialog and so completes closed. Awaiting closed
                // ensures the menu handler has returned before Main is closed.
                if (form.Visible) form.Close();
                await closed.Task;
            }
        }
        finally { main.Close(); }
    });

    public static async Task Until(Func<bool> condition)
    {
        // The condition is polled every 20 ms with a 30 s limit. The awaited delay resumes on the
        // UI context, so the modal loop keeps running between polls.
        for (var watch = Stopwatch.StartNew(); !condition(); await Task.Delay(20))
            if (watch.ElapsedMilliseconds > 30_000) throw new TimeoutException("Bedingung nicht erreicht.");
    }

    /// <summary>Beantwortet die Dialoge, die ein Klick im offenen Fenster öffnet (nicht das Fenster selbst).</summary>
    public static DialogAnswerer Answer(Func<Form, DialogResult> answer) =>
        new(f => f is MainSettings or FileManagerForm ? DialogResult.None : answer(f));

    /// <summary>FolderBrowserDialog: klappt im Baum "My Computer" bis zum Ordner auf (Tag = Pfad), wählt ihn und drückt OK.</summary>
    public static DialogResult PickFolder(Form dialog, string path)
    {
        // Mono's folder browser is a managed form with one TreeView, which Single picks out.
        var tree = dialog.Controls.OfType<TreeView>().Single();
        var node = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Tag as string == "MyComputer://");
        while (node.Tag as string != path)
        {
            node.Expand();
            // The first child is taken whose tag equals the path or is a parent directory of it.
            // TrimEnd covers the root "/": for "/tmp/a", the tag "/" becomes "/" and matches, then
            // "/tmp" becomes "/tmp/" and matches.
            node = node.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Tag is string p && (p == path || path.StartsWith(p.TrimEnd('/') + "/")));
            // When no child matches, the dialog is cancelled, so the click sees a cancelled pick
            // instead of hanging.
            if (node == null) return DialogResult.Cancel;
        }
        tree.SelectedNode = node;
        ((Button)dialog.AcceptButton).PerformClick();
        // Returning None stops DialogAnswerer from overwriting the result the OK button has
        // already set.
        return DialogResult.None;
    }

    /// <summary>OpenFileDialog: trägt den Pfad ins Feld "File name" ein und drückt Open.</summary>
    public static DialogResult PickFile(Form dialog, string file)
    {
        // The file-name field is found as the only ComboBox in DropDown style.
        dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
        ((Button)dialog.AcceptButton).PerformClick();
        return DialogResult.None;
    }
}
