// Keymaps und Charaktere (Status, Sichern, Restore, Zurücksetzen) und die Cache-Bereinigungen,
// über die Handler von Main (Schaltflächen und Menüeinträge nach Namen).
using System.Windows.Forms;
using DalbeRio.Classes;
using DalbeRio.Classes.Design;
using DalbeRio.Classes.Utils;

namespace DalbeRio.Tests;

public class GameDataTests
{
    /// <summary>
    /// The game's keymap folder, relative to a game folder. Reset must keep it, so its sorted
    /// position is checked there.
    /// </summary>
    private static readonly string Mappings = Path.Combine("USER", "Client", "0", "Controls", "Mappings");
    private static readonly string Characters = Path.Combine("USER", "Client", "0", "CustomCharacters");

    /// <summary>Speichert die Einstellungen, öffnet Main und wartet, bis Main_Load (auch der Statusabruf) fertig ist.</summary>
    internal static void WithMain(string live, string ptu, string backup, Action<Main> body) =>
        MainWindow.With(new SettingsRoot { FolderPath = { LiveFolder = live, PtuFolder = ptu, BackupFolder = backup } }, body);

    private static void Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
    }

    /// <summary>Spielordner mit je einer Keymap und einem Charakter.</summary>
    private static string Game()
    {
        // Each call gives a fresh folder, so tests can use several game folders at once.
        var dir = TestEnv.NewDir();
        Write(Path.Combine(dir, Mappings, "layout_joy.xml"), "keys");
        Write(Path.Combine(dir, Characters, "hero.chf"), "face");
        return dir;
    }

    private static string Info(Main main) => Ui.Find<RichTextBox>(main, "RTB_MainHelpText").Text;

    private static void Click(Main main, string button) => Ui.Find<Button>(main, button).PerformClick();

    /// <summary>
    /// Text and colour are compared as one tuple, so a failure shows both values together.
    /// </summary>
    private static void AssertPill(Main main, string name, string key, System.Drawing.Color color)
    {
        var pill = Ui.Find<StatusPill>(main, name);
        Assert.Equal((Loc.Get(key), color), (pill.Text, pill.ForeColor));
    }

    [Fact]
    public void Pills_CompareGameWithBackup()
    {
        // The PTU folder gets a keymap but no character, so the PTU character pill must show
        // NichtGefunden.
        string live = Game(), ptu = TestEnv.NewDir(), backup = TestEnv.NewDir();
        Write(Path.Combine(ptu, Mappings, "layout_ptu.xml"), "ptu");
        // Same name and content as the live keymap, which gives Gesichert/Ok.
        Write(Path.Combine(backup, "Mappings", "LIVE", "layout_joy.xml"), "keys");
        // Same name but different content, so the live character counts only as Gefunden.
        Write(Path.Combine(backup, "Characters", "LIVE", "hero.chf"), "older face");
        WithMain(live, ptu, backup, main =>
        {
            AssertPill(main, "LBL_LiveKeymapFound", "Status.Gesichert", Theme.Ok);
            AssertPill(main, "LBL_LiveCharacterFound", "Status.Gefunden", Theme.Warn);
            AssertPill(main, "LBL_PtuKeymapFound", "Status.Gefunden", Theme.Warn);
            AssertPill(main, "LBL_PtuCharacterFound", "Status.NichtGefunden", Theme.Danger);
        });
    }

    [Fact]
    public void CheckAll_ExtraFileInBackup_IsFoundNotSaved()
    {
        string game = Game(), backup = TestEnv.NewDir();
        // The backup holds the game's keymap plus a file the game lacks. That extra file keeps the
        // live keymap at Found instead of Saved.
        Write(Path.Combine(backup, "layout_joy.xml"), "keys");
        Write(Path.Combine(backup, "layout_old.xml"), "old");
        string keymaps = Path.Combine(game, Mappings);
        var result = GameDataUtils.CheckAll(keymaps, backup, keymaps, keymaps, keymaps, backup, keymaps, keymaps);
        Assert.Equal(GameDataStatus.Found, result.LiveKeymap);
        Assert.Equal(GameDataStatus.Saved, result.PtuKeymap);
    }

    [Fact]
    public void Save_CopiesKeymapsAndCharacters_MissingGameFolderWritesError()
    {
        string live = Game(), backup = TestEnv.NewDir();
        // A file in Mappings that is no keymap must not reach the backup.
        Write(Path.Combine(live, Mappings, "notes.txt"), "not a keymap");
        // The PTU folder does not exist, so the second save must report an error and not throw.
        WithMain(live, Path.Combine(TestEnv.Root, "missing"), backup, main =>
        {
            Click(main, "RBTN_LiveSave");
            Assert.Equal("keys", File.ReadAllText(Path.Combine(backup, "Mappings", "LIVE", "layout_joy.xml")));
            Assert.Equal("face", File.ReadAllText(Path.Combine(backup, "Characters", "LIVE", "hero.chf")));
            Assert.False(File.Exists(Path.Combine(backup, "Mappings", "LIVE", "notes.txt")));
            AssertPill(main, "LBL_LiveKeymapFound", "Status.Gesichert", Theme.Ok);
            AssertPill(main, "LBL_LiveCharacterFound", "Status.Gesichert", Theme.Ok);
            Assert.Contains("Daten erfolgreich gesichert", Info(main));

            Click(main, "BTN_PtuSave");
            Assert.Contains("Fehler beim Sichern der PTU", Info(main));
        });
    }

    [Fact]
    public void Restore_CopiesBackupIntoGame_MissingBackupWritesError()
    {
        string live = Game(), backup = TestEnv.NewDir();
        Write(Path.Combine(backup, "Mappings", "LIVE", "layout_joy.xml"), "saved keys");
        // The character name differs from the game's hero.chf. This shows the restore copies
        // backup files in, not just over matching names.
        Write(Path.Combine(backup, "Characters", "LIVE", "other.chf"), "saved face");
        // The PTU game folder exists but has no backup, so its restore must fail with a message.
        WithMain(live, Game(), backup, main =>
        {
            Click(main, "RBTN_LiveRestore");
            Assert.Equal("saved keys", File.ReadAllText(Path.Combine(live, Mappings, "layout_joy.xml")));
            Assert.Equal("saved face", File.ReadAllText(Path.Combine(live, Characters, "other.chf")));
            Assert.Contains("Daten erfolgreich wiederhergestellt", Info(main));

            Click(main, "RBTN_PtuRestore");
            Assert.Contains("Fehler beim Wiederherstellen der PTU", Info(main));
        });
    }

    [Fact]
    public void Reset_KeepsOnlyMappingsAndCharacters()
    {
        string live = Game(), backup = TestEnv.NewDir();
        // Files outside Mappings and CustomCharacters must be gone after the reset.
        Write(Path.Combine(live, "USER", "Client", "0", "Profiles", "attributes.xml"), "junk");
        Write(Path.Combine(live, "USER", "game.cfg"), "junk");
        WithMain(live, TestEnv.NewDir(), backup, main =>
        {
            Click(main, "RBTN_LiveReset");
            // The reset finishes later than the click, so the test polls for its message.
            Ui.WaitUntil(() => Info(main).Contains("Ordner erfolgreich zurückgesetzt"));
            // The slice drops the game folder prefix plus one separator, giving paths relative to
            // the game folder.
            var left = Directory.GetFiles(Path.Combine(live, "USER"), "*", SearchOption.AllDirectories).Select(f => f.Substring(live.Length + 1));
            // Ordinal order puts "Controls" before "CustomCharacters", because 'o' sorts before
            // 'u'.
            Assert.Equal(new[] { Path.Combine(Mappings, "layout_joy.xml"), Path.Combine(Characters, "hero.chf") }, left.OrderBy(f => f, StringComparer.Ordinal));
            // The temporary folder in the backup must not remain after the reset.
            Assert.False(Directory.Exists(Path.Combine(backup, "_temp_live")));
            Assert.Contains("Cache gelöscht", Info(main));
        });
    }

    [Fact]
    public void EacMenu_DeletesOnlyNamesLongerThan20()
    {
        // This is the real roaming AppData of the test process, not a test folder.
        string eac = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EasyAntiCheat");
        // Boundary case: a 21-character name is deleted and an exactly 20-character name is kept.
        string longName = Path.Combine(eac, new string('a', 21)), shortName = Path.Combine(eac, new string('b', 20));
        Directory.CreateDirectory(longName);
        Directory.CreateDirectory(shortName);
        WithMain(Game(), Game(), TestEnv.NewDir(), main =>
        {
            var item = Ui.MenuItem(main, "easyAntiCheatCacheLöschenToolStripMenuItem");
            item.PerformClick();
            Ui.WaitUntil(() => Info(main).Contains("Cleanup erfolgreich"));
            Assert.False(Directory.Exists(longName));
            Assert.True(Directory.Exists(shortName));
            // The menu item must be usable again after the cleanup.
            Assert.True(item.Enabled);
        });
    }

    [Fact]
    public void ShaderMenu_DeletesStarCitizenFolder_ThenReportsFailure()
    {
        string shaders = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Star Citizen");
        Write(Path.Combine(shaders, "shaders", "cache.bin"), "x");
        WithMain(Game(), Game(), TestEnv.NewDir(), main =>
        {
            var item = Ui.MenuItem(main, "shaderCacheLöschenToolStripMenuItem");
            item.PerformClick();
            Ui.WaitUntil(() => Info(main).Contains("erfolgreich gelöscht"));
            Assert.False(Directory.Exists(shaders));

            // The folder is already gone, so the second run must report failure and re-enable the
            // item.
            item.PerformClick();
            Ui.WaitUntil(() => Info(main).Contains("konnte nicht gelöscht werden"));
            Assert.True(item.Enabled);
        });
    }
}
