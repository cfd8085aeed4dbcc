// Tests zu Updateprüfung und -installation (Velopack), dem Aufräumen der alten Inno-Installation und dem Sprachmenü.
// "Installiert" ist Velopacks Antwort über den Locator: ein Test setzt Velopacks TestVelopackLocator (Version 1.0.0,
// Update.exe = HostApp) mit VelopackApp.Build().SetLocator(...).Run(), so wie Program.Main Velopack zuerst startet.
// Der Feed ist ein Ordner über LAMA_UPDATE_FEED=file:///…/ mit releases.<kanal>.json und dem Paket.
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DalbeRio.Classes;
using DalbeRio.Classes.Update;
using DalbeRio.Windows;
using Microsoft.Win32;
using Velopack;
using Velopack.Locators;
using Velopack.Logging;
using Velopack.Sources;

namespace DalbeRio.Tests;

public sealed class UpdateTests : IDisposable
{
    private const string LegacyKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{C6475495-E5EC-4856-BF47-B7DEC58129D2}_is1";
    private static readonly byte[] Package = Encoding.UTF8.GetBytes("DalbeRio-Paket");

    private readonly string _root = TestEnv.NewDir();
    private readonly string _feed = TestEnv.NewDir();
    private readonly List<string> _velopackLog = [];

    public void Dispose()
    {
        // Wieder der Locator der Plattform (unter Linux: nicht installiert) und der eingebaute Feed, wie ohne Installation.
        VelopackApp.Build().SetLocator(VelopackLocator.CreateDefaultForPlatform()).Run();
        Environment.SetEnvironmentVariable(AppUpdater.FeedOverrideVariable, null);
        Registry.CurrentUser.DeleteSubKeyTree(LegacyKey, false);
        File.Delete(TestEnv.SettingsJson);
        Loc.SetLanguage("de");
    }

    [Fact]
    public void UpdateWindow_InstallsNewerRelease_ThroughVelopacksUpdater() => Ui.Run(async () =>
    {
        var settings = SettingsManager.Load();
        settings.GameSettings.UpdateChannel = "beta";
        SettingsManager.Save(settings);
        var package = Feed("beta", "1.1.0", "- Neue Kacheln");
        File.WriteAllBytes(package, [0]);
        var locator = Locator();
        UpdateAvailableForm? window = null;
        using var answer = new DialogAnswerer(f => (window ??= f as UpdateAvailableForm) == f ? DialogResult.None : DialogResult.OK);

        var main = Start(locator);
        await Until(() => window != null);
        var status = Ui.Find<RichTextBox>(main, "RTB_MainHelpText").Text;
        Assert.Contains("Prüfe auf Updates (Kanal: beta)", status);
        Assert.Contains("Neue Version verfügbar: 1.1.0", status);
        var tray = (NotifyIcon)typeof(Main).GetField("tray", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(main)!;
        Assert.Equal("Version 1.1.0 steht zum Download bereit.", tray.BalloonTipText);
        Assert.Equal("- Neue Kacheln", Ui.Find<TextBox>(window!, "txtNotes").Text);

        // Das Paket im Feed passt nicht zu seiner Prüfsumme: Fehlermeldung, danach lässt sich erneut installieren.
        var install = Ui.Find<Button>(window!, "btnDownload");
        install.BeginInvoke(new Action(install.PerformClick));
        await Until(() => answer.Texts.Count == 2 && install.Enabled);
        Assert.Contains("Das Update konnte nicht installiert werden.", answer.Texts[1]);
        Assert.Null(locator.ExitCode);

        // Mit dem richtigen Paket: heruntergeladen, an Velopacks Update.exe übergeben ("apply"), und das Programm beendet sich.
        File.WriteAllBytes(package, Package);
        install.BeginInvoke(new Action(install.PerformClick));
        await Until(() => locator.ExitCode == 0);
        var downloaded = Path.Combine(_root, "packages", Path.GetFileName(package));
        Assert.Equal(Package, File.ReadAllBytes(downloaded));
        lock (_velopackLog)
            Assert.Contains(_velopackLog, l => l.StartsWith($"Running: {Path.Combine(_root, "Update.exe")} apply --package {downloaded} "));
    });

    [Fact]
    public void UpdateCheck_FromMenu_ReportsEachOutcome() => Ui.Run(async () =>
    {
        UpdateAvailableForm? window = null;
        using var answer = new DialogAnswerer(f => { window = f as UpdateAvailableForm; return DialogResult.None; });
        var main = Start();
        await Until(() => main.Visible);
        var status = Ui.Find<RichTextBox>(main, "RTB_MainHelpText");
        var check = Ui.MenuItem(main, "updateCheckToolStripMenuItem");
        // Beim Start bleibt die Prüfung ohne Installation stumm, erst der Menüpunkt sagt es.
        Assert.DoesNotContain("installierten Version", status.Text);
        main.BeginInvoke(new Action(check.PerformClick));
        await Until(() => status.Text.Contains("Updates sind nur in der installierten Version verfügbar."));

        VelopackApp.Build().SetLocator(Locator()).Run();
        Feed("release", "1.1.0");
        File.WriteAllText(Path.Combine(_feed, "releases.release.json"), "{");
        main.BeginInvoke(new Action(check.PerformClick));
        await Until(() => status.Text.Contains("Fehler bei der Updateprüfung."));

        Feed("release", "1.1.0");
        main.BeginInvoke(new Action(check.PerformClick));
        await Until(() => window != null);
        Assert.Equal("Keine Release-Notes hinterlegt.", Ui.Find<TextBox>(window!, "txtNotes").Text);
        Ui.Find<Button>(window!, "btnLater").PerformClick();
        await Until(() => window!.IsDisposed);
    });

    [Fact]
    public void LegacyInstall_OfferedAfterStartupCheck_YesRunsItsUninstaller() => Ui.Run(async () =>
    {
        Feed("release", "1.0.0");
        // Steht für Inno Setups unins000.exe und schreibt seine Argumente auf.
        var uninstaller = Path.Combine(_root, "unins000.exe");
        var args = Path.Combine(_root, "args.txt");
        File.WriteAllText(uninstaller, $"#!/bin/sh\necho \"$@\" >> '{args}'\n");
        Process.Start("chmod", $"+x {uninstaller}").WaitForExit();
        using (var key = Registry.CurrentUser.CreateSubKey(LegacyKey))
            key.SetValue("UninstallString", $"\"{uninstaller}\"");

        // "Nein" startet nichts.
        using (new DialogAnswerer(DialogResult.No))
            LegacyInstallCleanup.OfferUninstall(null!);
        await Task.Delay(300);
        Assert.False(File.Exists(args));

        using var answer = new DialogAnswerer(DialogResult.Yes);
        var main = Start(Locator());
        await Until(() => File.Exists(args) && File.ReadAllText(args).EndsWith("\n"));
        Assert.Contains("Keine Updates verfügbar.", Ui.Find<RichTextBox>(main, "RTB_MainHelpText").Text);
        Assert.Contains("Alte Installation entfernen", answer.Texts.Single());
        Assert.Equal("/SILENT /NORESTART\n", File.ReadAllText(args));
    });

    [Fact]
    public void Language_PickedFromMenu_IsSavedAndShownAtNextStart() => Ui.Run(() =>
    {
        var main = Start();
        Ui.WaitUntil(() => main.Visible);
        var languages = Ui.MenuItem(main, "anwendungToolStripMenuItem").DropDownItems
            .OfType<ToolStripMenuItem>().Single(i => i.Text == "Sprache").DropDownItems.Cast<ToolStripMenuItem>().ToList();
        Assert.Equal(["de", "en", "fr", "es"], languages.Select(i => (string)i.Tag));
        Assert.Equal(["de"], languages.Where(i => i.Checked).Select(i => (string)i.Tag));
        using var answer = new DialogAnswerer(DialogResult.OK);

        languages[0].PerformClick();
        Assert.Empty(answer.Texts);

        // Im Testlauf (eigene AppDomain ohne Einstiegs-Assembly) lehnt Monos Application.Restart mit NotSupportedException
        // ab, statt den Testhost neu zu starten: die Ausnahme zeigt, dass der Neustart verlangt wurde.
        Assert.IsType<NotSupportedException>(Record.Exception(languages[3].PerformClick));
        Assert.Contains("El idioma ha sido cambiado.", answer.Texts.Single());
        Assert.Equal("es", SettingsManager.Load().GameSettings.Language);
        main.Dispose();

        // Der nächste Start liest die Sprache aus den Einstellungen.
        Loc.SetLanguage("de");
        main = Start();
        Ui.WaitUntil(() => main.Visible);
        Assert.Equal("Aplicación", Ui.MenuItem(main, "anwendungToolStripMenuItem").Text);
        Assert.Equal("Guardar", Ui.Find<Button>(main, "RBTN_LiveSave").Text);
    });

    [Fact]
    public async Task AppUpdater_MapsChannel_AndReadsFeedOverride()
    {
        VelopackApp.Build().SetLocator(Locator()).Run();
        Feed("beta", "1.2.0");
        Feed("release", "1.1.0");
        // Nur "beta" wählt den Beta-Kanal, alles andere (auch kein Kanal) ist "release".
        Assert.Equal("1.2.0", (await AppUpdater.Create("beta").CheckForUpdatesAsync())!.TargetFullRelease.Version.ToString());
        Assert.Equal("1.1.0", (await AppUpdater.Create().CheckForUpdatesAsync())!.TargetFullRelease.Version.ToString());

        // Ein leerer Wert zählt nicht: dann gilt der eingebaute Feed.
        Environment.SetEnvironmentVariable(AppUpdater.FeedOverrideVariable, " ");
        var source = typeof(UpdateManager).GetProperty("Source", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(AppUpdater.Create());
        Assert.Equal(AppUpdater.FeedUrl, ((SimpleWebSource)source).BaseUri.AbsoluteUri);
    }

    /// <summary>
    /// Start wie Program.Main: Velopack zuerst, dann die gespeicherte Sprache, dann das Hauptfenster. Gezeigt wird es aus
    /// der Nachrichtenschleife, denn mit einem lokalen Feed öffnet Main_Load das Update-Fenster schon während Show.
    /// </summary>
    private static Main Start(IVelopackLocator? locator = null)
    {
        VelopackApp.Build().SetLocator(locator ?? VelopackLocator.CreateDefaultForPlatform()).Run();
        Loc.SetLanguage(SettingsManager.Load().GameSettings.Language);
        var main = new Main();
        SynchronizationContext.Current!.Post(_ => main.Show(), null);
        return main;
    }

    /// <summary>Installierte Version 1.0.0 mit Update.exe (HostApp) und Paketordner unter _root.</summary>
    private Installed Locator() =>
        new(Directory.CreateDirectory(Path.Combine(_root, "packages")).FullName, _root, TestEnv.CopyHostApp(_root, "Update.exe"), new ListLogger(_velopackLog));

    private sealed class Installed(string packages, string root, string updateExe, IVelopackLogger log)
        : TestVelopackLocator("DalbeRio", "1.0.0", packages, root, root, updateExe, logger: log)
    {
        // Velopacks net472-Build hält jedes System für Windows; mit einer AppUserModelId riefe VelopackApp.Run
        // shell32 auf, das es unter Mono nicht gibt.
        public override string? AppUserModelId => null;
    }

    /// <summary>Legt releases.&lt;kanal&gt;.json mit einem Voll-Paket an, richtet LAMA_UPDATE_FEED darauf und gibt den Paketpfad zurück.</summary>
    private string Feed(string channel, string version, string notes = "")
    {
        var file = $"DalbeRio-{version}-{channel}-full.nupkg";
        using var sha1 = SHA1.Create();
        File.WriteAllText(Path.Combine(_feed, $"releases.{channel}.json"),
            $$"""{"Assets":[{"PackageId":"DalbeRio","Version":"{{version}}","Type":"Full","FileName":"{{file}}","SHA1":"{{BitConverter.ToString(sha1.ComputeHash(Package)).Replace("-", "")}}","Size":{{Package.Length}},"NotesMarkdown":"{{notes}}"}]}""");
        File.WriteAllBytes(Path.Combine(_feed, file), Package);
        Environment.SetEnvironmentVariable(AppUpdater.FeedOverrideVariable, new Uri(_feed + "/").AbsoluteUri);
        return Path.Combine(_feed, file);
    }

    private static async Task Until(Func<bool> condition)
    {
        for (var watch = Stopwatch.StartNew(); !condition(); await Task.Delay(20))
            if (watch.ElapsedMilliseconds > 30_000) throw new TimeoutException("Bedingung nicht erreicht.");
    }

    private sealed class ListLogger(List<string> lines) : IVelopackLogger
    {
        public void Log(VelopackLogLevel logLevel, string? message, Exception? exception)
        {
            lock (lines) lines.Add(message ?? "");
        }
    }
}
