// Launcher-Schaltfläche (Starten und Beenden von RSI Launcher, Spiel, GameGlass, VoiceAttack),
// Statuszeile der Hilfsprogramme und die Regeln von ExternalProcessController.
using System.Diagnostics;
using System.Windows.Forms;
using DalbeRio.Classes;

namespace DalbeRio.Tests;

/// <summary>
/// Tests the launcher button, the helper status row and ExternalProcessController against real
/// child processes whose executables sit in folders created for this test class. Each test copies
/// runnable files under the expected program names into those folders, opens the main window with
/// matching settings, and then checks process state, button state, dialogs and the info box.
/// Processes count only if their command line starts with TestEnv.Root, so the tests never touch
/// programs started elsewhere. Dispose kills whatever the test left running, and one test calls it
/// directly to end processes from outside the window.
/// </summary>
public sealed class LauncherTests : IDisposable
{
    private static readonly string[] Names = ["RSI Launcher", "StarCitizen", "GameGlass Hub", "VoiceAttack"];

    /// <summary>Nur Prozesse aus den Ordnern dieses Testlaufs.</summary>
    private static Process[] Own(string name) => Process.GetProcessesByName(name).Where(p =>
    {
        // /proc/<pid>/cmdline begins with the executable path, so a prefix match on TestEnv.Root
        // keeps only processes started from this run's folders. An IOException means the process
        // ended between listing and reading, and it is then treated as not ours.
        try { return File.ReadAllText($"/proc/{p.Id}/cmdline").StartsWith(TestEnv.Root); }
        catch (IOException) { return false; }
    }).ToArray();

    private static bool Running(string name) => Own(name).Length > 0;

    public void Dispose()
    {
        // Kills every matching process of the four names, including duplicate instances, so the
        // next test starts with nothing running.
        foreach (var process in Names.SelectMany(Own)) process.Kill();
    }

    /// <summary>
    /// xUnit creates a new instance per test, so each test gets four fresh, empty folders for the
    /// launcher, the live install and the two helpers.
    /// </summary>
    private readonly string _launcher = TestEnv.NewDir(), _live = TestEnv.NewDir(), _gameGlass = TestEnv.NewDir(), _voiceAttack = TestEnv.NewDir();

    /// <summary>
    /// The defaults enable the first helper with autostart and the second helper without it. The
    /// tests flip single flags to reach the other status and start paths.
    /// </summary>
    private SettingsRoot Settings(bool gameGlass = true, bool gameGlassAuto = true, bool voiceAttack = true, bool voiceAttackAuto = false) => new()
    {
        FolderPath = { Launcher = _launcher, LiveFolder = _live },
        GameGlass = { Gameglass = _gameGlass, CheckGameglass = gameGlass, StartGameglassLauncher = gameGlassAuto },
        VoiceAttack = { Voiceattack = _voiceAttack, CheckVoiceAttack = voiceAttack, StartVoiceAttack = voiceAttackAuto },
    };

    private static LauncherButtonControl Button(Main main) => Ui.Find<LauncherButtonControl>(main, "LBC_Launcher");

    /// <summary>
    /// OnClick is protected on Control, so reflection raises the Click handlers directly on the UI
    /// thread, as a real click would, without relying on a PerformClick method.
    /// </summary>
    private static void Click(Control control) =>
        typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.Invoke(control, [EventArgs.Empty]);

    [Fact]
    public void Click_WhenNothingRuns_StartsLauncherAndAutostartHelpers()
    {
        TestEnv.CopyHostApp(_launcher, "RSI Launcher.exe");
        TestEnv.CopyHostApp(_gameGlass, "GameGlass Hub.exe");
        TestEnv.CopyHostApp(_voiceAttack, "VoiceAttack.exe");
        MainWindow.With(Settings(), main =>
        {
            // The first helper is enabled, installed and set to autostart, so its status dot reads
            // "Autostart" before anything runs.
            Assert.Equal("Autostart", Ui.Find<StatusDot>(main, "LBL_GameGlassFile").Text);
            Assert.Equal((LauncherState.Stopped, "Launcher starten"), (Button(main).State, Button(main).TextStopped));

            Click(Button(main));

            // Waits for both started processes and for the button to reach LauncherRunning, since
            // the state change and the process starts do not happen at the same moment.
            Ui.WaitUntil(() => Running("RSI Launcher") && Running("GameGlass Hub") && Button(main).State == LauncherState.LauncherRunning);
            Assert.Contains("GameGlass gestartet.", Ui.Find<RichTextBox>(main, "RTB_MainHelpText").Text);
            // VoiceAttack ist eingeschaltet, aber ohne Autostart.
            Assert.False(Running("VoiceAttack"));
        });
    }

    /// <summary>
    /// Only the second helper's file exists. The launcher start fails with one message box, and the
    /// missing first helper appears only in the info box while the existing helper still starts
    /// through its autostart flag.
    /// </summary>
    [Fact]
    public void Click_WithMissingFiles_ReportsThemAndStillStartsHelpers()
    {
        TestEnv.CopyHostApp(_voiceAttack, "VoiceAttack.exe");
        MainWindow.With(Settings(voiceAttackAuto: true), main =>
        {
            // Answers every message box with OK and records its text. Disposing it at the end of
            // the body stops the answering.
            using var answerer = new DialogAnswerer(DialogResult.OK);

            Click(Button(main));

            Ui.WaitUntil(() => Running("VoiceAttack"));
            Assert.Contains("Fehler beim Starten", Assert.Single(answerer.Texts));
            var info = Ui.Find<RichTextBox>(main, "RTB_MainHelpText").Text;
            Assert.Contains("GameGlass aktiviert, aber Datei nicht gefunden", info);
            Assert.Contains("VoiceAttack gestartet.", info);
            // The button stays Stopped because the launcher never started.
            Assert.Equal(LauncherState.Stopped, Button(main).State);
        });
    }

    [Fact]
    public void Click_WhileLauncherRuns_AsksAndStopsItOnYes()
    {
        // Zwei Instanzen: Ja beendet beide.
        var launcher = TestEnv.CopyHostApp(_launcher, "RSI Launcher.exe");
        // Dispose only releases the Process handle; the started program keeps running.
        Process.Start(launcher)!.Dispose();
        Process.Start(launcher)!.Dispose();
        Ui.WaitUntil(() => Own("RSI Launcher").Length == 2);
        MainWindow.With(Settings(), main =>
        {
            Assert.Equal(LauncherState.LauncherRunning, Button(main).State);
            // The callback reads answer each time a dialog appears, so changing answer later
            // changes the reply to the second question.
            var answer = DialogResult.No;
            string? focused = null;
            using var answerer = new DialogAnswerer(form => { focused = form.ActiveControl?.Text; return answer; });

            // Click kehrt erst zurück, wenn die Frage beantwortet ist.
            Click(Button(main));
            // With No, the launcher keeps running.
            Assert.True(Running("RSI Launcher"));
            // Nein ist vorgewählt: Enter beendet den Launcher nicht.
            Assert.Equal("No", focused);

            answer = DialogResult.Yes;
            Click(Button(main));
            // Yes ends both instances, and the button falls back to Stopped only after the last
            // one is gone.
            Ui.WaitUntil(() => !Running("RSI Launcher") && Button(main).State == LauncherState.Stopped);
            // Both questions, the declined one and the accepted one, must carry the same stop
            // question.
            Assert.All(answerer.Texts, t => Assert.Contains("Launcher beenden?", t));
        });
    }

    [Fact]
    public void Click_WhileGameRuns_AsksAndStopsOnlyTheGame()
    {
        Process.Start(TestEnv.CopyHostApp(_launcher, "RSI Launcher.exe"))!.Dispose();
        // The game executable lives in Bin64 under the live folder, which is where the button
        // looks for a running game.
        Process.Start(TestEnv.CopyHostApp(Path.Combine(_live, "Bin64"), "StarCitizen.exe"))!.Dispose();
        MainWindow.With(Settings(), main =>
        {
            Assert.Equal((LauncherState.GameRunning, "Spiel beenden"), (Button(main).State, Button(main).TextGameRunning));
            using var answerer = new DialogAnswerer(DialogResult.Yes);

            Click(Button(main));

            // Only the game stops, so the state drops one step, from GameRunning to
            // LauncherRunning and not to Stopped.
            Ui.WaitUntil(() => !Running("StarCitizen") && Button(main).State == LauncherState.LauncherRunning);
            Assert.Contains("Spiel beenden?", Assert.Single(answerer.Texts));
            Assert.True(Running("RSI Launcher"));
        });
    }

    [Fact]
    public void Click_AfterLauncherChangedInSettings_StartsTheNewLauncher()
    {
        var launcherExe = TestEnv.CopyHostApp(_launcher, "RSI Launcher.exe");
        var settings = Settings(gameGlass: false, voiceAttack: false);
        // The saved launcher folder is an empty directory, so clicking works only if the path
        // picked in the settings dialog takes effect without restarting the window.
        settings.FolderPath.Launcher = TestEnv.NewDir();
        Modal.Run<DalbeRio.Windows.MainSettings>(settings, "einstellungenToolStripMenuItem", (main, dialog) =>
        {
            // Modal.Answer makes the file dialog return launcherExe, and the button stores it as
            // the launcher path.
            using (Modal.Answer(f => Modal.PickFile(f, launcherExe))) Ui.Find<Button>(dialog, "RBTN_SetLauncherFolder").PerformClick();
            Ui.Find<Button>(dialog, "RBTN_SaveClose").PerformClick();
            using var answerer = new DialogAnswerer(DialogResult.OK);

            Click(Button(main));

            // Waits for either outcome, so a start error shows up at once as a failed assertion
            // instead of as a timeout.
            Ui.WaitUntil(() => Running("RSI Launcher") || answerer.Texts.Count > 0);
            Assert.Empty(answerer.Texts);
            return Task.CompletedTask;
        });
    }

    [Fact]
    public void Button_FollowsProcessesStartedAndEndedOutside_WithinItsPoll() => MainWindow.With(Settings(), main =>
    {
        Assert.Equal(LauncherState.Stopped, Button(main).State);

        Process.Start(TestEnv.CopyHostApp(_launcher, "RSI Launcher.exe"))!.Dispose();
        Ui.WaitUntil(() => Button(main).State == LauncherState.LauncherRunning, 7000);
        Process.Start(TestEnv.CopyHostApp(Path.Combine(_live, "Bin64"), "StarCitizen.exe"))!.Dispose();
        Ui.WaitUntil(() => Button(main).State == LauncherState.GameRunning, 7000);
        // Kills the processes from outside the window. The button must then see both vanish and
        // return to Stopped.
        Dispose();
        Ui.WaitUntil(() => Button(main).State == LauncherState.Stopped, 7000);
    });

    [Fact]
    public void StatusRow_ShowsOnlyInstalledAndEnabledHelpers()
    {
        TestEnv.CopyHostApp(_launcher, "RSI Launcher.exe");
        TestEnv.CopyHostApp(_gameGlass, "GameGlass Hub.exe");
        TestEnv.CopyHostApp(_voiceAttack, "VoiceAttack.exe");
        // The first helper is switched off, so only the second helper's dot stays visible, showing
        // the manual start text because its autostart is off.
        MainWindow.With(Settings(gameGlass: false), main =>
        {
            Assert.Equal("OK", Ui.Find<StatusDot>(main, "LBL_StatusLauncher").Text);
            Assert.False(Ui.Find<StatusDot>(main, "LBL_GameGlassFile").Visible);
            var voiceAttack = Ui.Find<StatusDot>(main, "LBL_VoiceAttackFile");
            Assert.Equal((true, "Manuell Start"), (voiceAttack.Visible, voiceAttack.Text));
            // With at least one helper dot shown, the row keeps 62 pixels, twice the 31 of the
            // collapsed row in the next test.
            Assert.Equal(62, Ui.Find<Panel>(main, "PAN_StatusRow").Height);
        });
    }

    [Fact]
    public void StatusRow_CollapsesAndCardsGrow_WhenNoHelperIsShown()
    {
        // GameGlass eingeschaltet, aber nicht installiert; VoiceAttack installiert, aber ausgeschaltet.
        TestEnv.CopyHostApp(_voiceAttack, "VoiceAttack.exe");
        // The launcher file is missing, the first helper is enabled but not installed, and the
        // second is installed but disabled. No helper dot is left, so the right-hand panel hides.
        MainWindow.With(Settings(voiceAttack: false), main =>
        {
            Assert.Equal("Nicht gefunden!", Ui.Find<StatusDot>(main, "LBL_StatusLauncher").Text);
            Assert.False(Ui.Find<FlowLayoutPanel>(main, "FLP_StatusRight").Visible);
            Assert.Equal(31, Ui.Find<Panel>(main, "PAN_StatusRow").Height);
            // The live card takes the 31 pixels the status row gives up, on top of its base height
            // of 298.
            Assert.Equal(298 + 31, Ui.Find<RoundedPanel>(main, "CARD_Live").Height);
        });
    }

    [Fact]
    public void Controller_StartOfMissingFile_Throws() =>
        Assert.Throws<FileNotFoundException>(() => new ExternalProcessController("RSI Launcher", Path.Combine(_launcher, "RSI Launcher.exe")).Start());

    [Fact]
    public async Task Controller_StopWithNothingRunning_Succeeds() =>
        Assert.True(await new ExternalProcessController("NotRunning" + Guid.NewGuid().ToString("N").Substring(0, 6), null!).StopAsync());

    [Fact]
    public async Task Controller_KillsAProcessThatIgnoresTheCloseRequest_AfterTheTimeout()
    {
        // Monos CloseMainWindow schickt SIGTERM; die Shell unter eigenem Namen überhört es und wartet auf ihre Eingabe.
        var name = "Stubborn" + Guid.NewGuid().ToString("N").Substring(0, 6);
        // The shell runs under a copied file name, so the controller can find it by process name
        // like any other program.
        var shell = Path.Combine(TestEnv.NewDir(), name);
        File.Copy("/bin/sh", shell);
        // trap '' TERM makes the shell ignore SIGTERM. Redirected input keeps read x waiting until
        // the process is killed, and the echo tells the test the trap is in place.
        using var stubborn = Process.Start(new ProcessStartInfo(shell, "-c \"trap '' TERM; echo bereit; read x\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true })!;
        // Erst wenn die Falle steht; sonst beendet schon das SIGTERM die Shell.
        stubborn.StandardOutput.ReadLine();

        var watch = Stopwatch.StartNew();
        // With a 500 ms timeout, the controller must fall back to killing the process and still
        // report success.
        Assert.True(await new ExternalProcessController(name, shell).StopAsync(timeoutMs: 500));
        // At least 500 ms shows the controller waited the full timeout before killing, and at most
        // 2000 ms shows it did not hang.
        Assert.InRange(watch.ElapsedMilliseconds, 500, 2000);
        Assert.True(stubborn.HasExited);
    }
}
