// Hauptfenster aus den Startteilen des Programms, Ladewege der Einstellungen, Hinweise (HintService über Main).
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DalbeRio.Classes;
using DalbeRio.Classes.Design;

namespace DalbeRio.Tests;

/// <summary>Öffnet das Hauptfenster wie Program.Main (gespeicherte Sprache, Theme) und wartet das Ende von Main_Load ab.</summary>
internal static class MainWindow
{
    /// <summary>
    /// Saves the settings with the current version stamp so Load neither upgrades nor migrates
    /// them, then reads the language back from disk, the same way the program does at startup.
    /// </summary>
    public static Main Open(SettingsRoot settings)
    {
        settings.Version = SettingsUpgrader.CurrentVersion;
        SettingsManager.Save(settings);
        Loc.SetLanguage(SettingsManager.Load().GameSettings.Language);
        Theme.Initialize();
        // Der Mauszeiger des Displays steht abseits: Hinweise zeigt nur, was der Test auslöst.
        Cursor.Position = new Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
        var main = new Main();
        main.Show();
        // Main_Load keeps running after Show returns, so the window counts as open only once the
        // card accent leaves Theme.Dim.
        Ui.WaitUntil(() => Loaded(main));
        return main;
    }

    /// <summary>
    /// Ui.Run runs the body on a UI thread with a message loop, which the window and its timers
    /// need.
    /// </summary>
    public static void With(SettingsRoot settings, Action<Main> body) => Ui.Run(() => body(Open(settings)));

    /// <summary>Die Kartenakzente verlassen Theme.Dim erst am Ende von Main_Load, nach der Statusabfrage.</summary>
    public static bool Loaded(Main main) => Ui.Find<RoundedPanel>(main, "CARD_Live").AccentColor != Theme.Dim;

    public static SettingsRoot Settings(string? backup = null, bool hints = true) =>
        new() { GameSettings = { HintsEnabled = hints }, FolderPath = { BackupFolder = backup ?? "" } };
}

public class MainWindowTests
{
    [Fact]
    public void Start_OpensMainWindowInSavedLanguage_AndBeendenClosesIt()
    {
        // English is stored before startup, so every menu text checked below must come from the
        // saved language.
        SettingsManager.Save(new SettingsRoot { Version = SettingsUpgrader.CurrentVersion, GameSettings = { Language = "en" } });
        var seen = new List<string>();
        bool closed = false;
        Ui.Run(() =>
        {
            int ticks = 0;
            // Program.Main blocks in its own message loop, so a timer on this thread inspects and
            // closes the window from inside that loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (_, _) =>
            {
                var main = Application.OpenForms.OfType<Main>().FirstOrDefault();
                // After 600 ticks of 50 ms, about 30 s, the loop is ended, so a window that never
                // finishes loading fails the test instead of hanging it.
                if (++ticks > 600) Application.ExitThread();
                // The status bar date still shows the loading text while startup is running, so
                // the test waits until it has been replaced.
                if (main == null || !MainWindow.Loaded(main) || Ui.Find<Label>(main, "TSSL_DateTime").Text == Loc.Get("Status.Loading")) return;
                timer.Stop();
                seen.AddRange(main.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                seen.AddRange(Ui.MenuItem(main, "anwendungToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                seen.Add(Ui.Find<LauncherButtonControl>(main, "LBC_Launcher").TextStopped);
                seen.Add(Ui.Find<Label>(main, "TSSL_Version").Text);
                Ui.MenuItem(main, "beendenToolStripMenuItem").PerformClick();
                // Exit must dispose the window. Otherwise the thread is ended by hand so that
                // Program.Main returns.
                closed = main.IsDisposed;
                if (!closed) Application.ExitThread();
            };
            timer.Start();
            // Program.Main kehrt erst zurück, wenn das Hauptfenster geschlossen ist.
            typeof(Main).Assembly.GetType("DalbeRio.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null);
            timer.Dispose();
        });
        // On failure, the message lists every collected text.
        Assert.True(closed, string.Join("|", seen));
        // The first ten entries are the four top menu items, the six Application entries (the
        // separator has empty text) and the stopped caption of the button.
        Assert.Equal(new[] { "Application", "Tools", "Reset", "?", "Settings", "Logs", "Language", "", "Exit", "Start Launcher" }, seen.Take(10));
        Assert.Matches(@"^Version \d+\.\d+\.\d+$", seen.Last());
    }

    [Fact]
    public void Load_WithoutFiles_WritesDefaults()
    {
        File.Delete(TestEnv.SettingsJson);
        var settings = SettingsManager.Load();
        // Without a file, the defaults apply, German among them, and they are written at once.
        Assert.Equal("de", settings.GameSettings.Language);
        Assert.True(File.Exists(TestEnv.SettingsJson));
    }

    [Fact]
    public void Load_WithOnlyXml_MigratesAndSavesJson()
    {
        File.Delete(TestEnv.SettingsJson);
        // MyDocuments ist unter Mono das $HOME, mit dem der Prozess gestartet wurde.
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Velmerex");
        // Remembers whether the folder existed, so finally removes only what this test created.
        bool created = !Directory.Exists(folder);
        var xml = Path.Combine(folder, "Star Citizen Assistant", "settings.xml");
        // A real legacy file must not be overwritten by the test.
        Assert.False(File.Exists(xml));
        Directory.CreateDirectory(Path.GetDirectoryName(xml)!);
        try
        {
            File.WriteAllText(xml, "<Settings><GameSettings><Language>fr</Language><WriteLog>False</WriteLog></GameSettings>"
                + "<FolderPath><Launcher>C:\\RSI</Launcher></FolderPath><GameGlass><CheckGameglass>true</CheckGameglass></GameGlass></Settings>");
            var settings = SettingsManager.Load();
            // Values the XML does not contain, such as the live folder, come out as empty
            // defaults.
            Assert.Equal(("fr", false, "C:\\RSI", true, ""), (settings.GameSettings.Language, settings.GameSettings.WriteLog,
                settings.FolderPath.Launcher, settings.GameGlass.CheckGameglass, settings.FolderPath.LiveFolder));
            // The stored JSON escapes the backslash, so the file text holds it doubled.
            Assert.Contains("C:\\\\RSI", File.ReadAllText(TestEnv.SettingsJson));

            // Ein Wahrheitswert, den bool.Parse nicht kennt, lässt die Migration scheitern: Standardwerte, nichts gespeichert.
            File.Delete(TestEnv.SettingsJson);
            File.WriteAllText(xml, "<Settings><GameSettings><Language>fr</Language><WriteLog>1</WriteLog></GameSettings></Settings>");
            Assert.Equal("de", SettingsManager.Load().GameSettings.Language);
            Assert.False(File.Exists(TestEnv.SettingsJson));
        }
        finally
        {
            File.Delete(xml);
            if (created) Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Load_OlderJson_IsUpgradedAndSaved()
    {
        Directory.CreateDirectory(TestEnv.AppFolder);
        File.WriteAllText(TestEnv.SettingsJson, """
            { "Version": 1, "GameSettings": { "Language": "es" },
              "GameGlass": { "Gameglass": "C:\\GG" }, "VoiceAttack": { "StartVoiceAttack": true } }
            """);
        var settings = SettingsManager.Load();
        // A version 1 file is raised to version 4. The upgrade sets both Check flags to true here,
        // where the old file has a Gameglass path and StartVoiceAttack set.
        Assert.Equal((4, "es", true, true), (settings.Version, settings.GameSettings.Language, settings.GameGlass.CheckGameglass, settings.VoiceAttack.CheckVoiceAttack));
        // The upgraded file is written back, so the next load starts at version 4.
        Assert.Contains("\"Version\": 4", File.ReadAllText(TestEnv.SettingsJson));
    }

    [Theory]
    [InlineData("{ \"Version\": 4, \"GameSettings\": ")]
    [InlineData("null")]
    public void Load_BrokenJson_GivesDefaultsAndLeavesFile(string json)
    {
        Directory.CreateDirectory(TestEnv.AppFolder);
        File.WriteAllText(TestEnv.SettingsJson, json);
        Assert.Equal("", SettingsManager.Load().FolderPath.Launcher);
        Assert.Equal(json, File.ReadAllText(TestEnv.SettingsJson));
    }

    [Theory]
    [InlineData("/srv/backup")]
    [InlineData("")]
    public void Hint_AppearsAfterDelay_WithBackupFolderReadWhenShown(string backup) => MainWindow.With(MainWindow.Settings(backup), main =>
    {
        var save = Ui.Find<RoundedButton>(main, "RBTN_LiveSave");
        var watch = System.Diagnostics.Stopwatch.StartNew();
        // Only the enter event is raised, so no later mouse move can reset the hint delay.
        Raise(save, "OnMouseEnter");
        Ui.WaitUntil(() => watch.ElapsedMilliseconds > 300);
        // No hint within the first 300 ms.
        Assert.Null(VisibleHint());
        Ui.WaitUntil(() => VisibleHint() != null, 3000);
        // The hint shows no earlier than 450 ms after entering.
        Assert.InRange(watch.ElapsedMilliseconds, 450, 3000);
        var text = DialogAnswerer.TextOf(VisibleHint()!);
        Assert.Contains("Sichern", text);
        // The folder is read when the hint opens. An empty folder shows the placeholder text.
        Assert.EndsWith("Backup Verzeichnis: " + (backup == "" ? "<nicht gesetzt>" : backup), text);

        Raise(save, "OnMouseLeave");
        // Leaving hides the hint at once, with no delay.
        Assert.Null(VisibleHint());
    });

    [Fact]
    public void Hint_StaysHidden_WhenSwitchedOff() => MainWindow.With(MainWindow.Settings(hints: false), main =>
    {
        Raise(Ui.Find<StatusPill>(main, "LBL_LiveKeymapFound"), "OnMouseEnter");
        var watch = System.Diagnostics.Stopwatch.StartNew();
        // One second is longer than the normal delay, so a hint would have appeared by now if
        // hints were not switched off.
        Ui.WaitUntil(() => watch.ElapsedMilliseconds > 1000);
        Assert.Null(VisibleHint());
    });

    /// <summary>
    /// Finds the hint by its form name. An invisible instance counts as no hint.
    /// </summary>
    private static Form? VisibleHint() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "HintWindow" && f.Visible);

    /// <summary>Löst ein Mausereignis aus, wie es die Nachrichtenschleife beim Überfahren tut.</summary>
    private static void Raise(Control control, string method) =>
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(control, [EventArgs.Empty]);
}
