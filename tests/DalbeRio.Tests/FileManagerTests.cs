// Der Datei-Manager (Tools → Datei-Manager) über Main: Liste mit Datum und Größe, Sortierung,
// Kopieren mit und ohne Überschreiben, Löschen; die Rückfragen beantwortet der Test.
using System.Reflection;
using System.Windows.Forms;
using DalbeRio.Classes;
using DalbeRio.Windows;

namespace DalbeRio.Tests;

public class FileManagerTests
{
    private static readonly string Characters = Path.Combine("USER", "Client", "0", "CustomCharacters");
    private static readonly string Mappings = Path.Combine("USER", "Client", "0", "Controls", "Mappings");

    private static string Put(string folder, string name, string content = "x", DateTime? written = null)
    {
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, name);
        File.WriteAllText(path, content);
        if (written != null) File.SetLastWriteTime(path, written.Value);
        return path;
    }

    private static void Run(string live, string ptu, Action<FileManagerForm> body) =>
        Modal.Run<FileManagerForm>(new() { FolderPath = { LiveFolder = live, PtuFolder = ptu } }, "fileManagerToolStripMenuItem", (_, fm) =>
        {
            body(fm);
            return Task.CompletedTask;
        });

    private static ListView List(Control fm) => Ui.Find<ListView>(fm, "listView1");

    private static string[] Names(Control fm) => List(fm).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

    private static string Status(Control fm) => Ui.Find<RichTextBox>(fm, "richTextBox1").Text;

    private static string Text(Control fm, string name) => Ui.Find<Control>(fm, name).Text;

    private static void Click(Control fm, string name) => Ui.Find<Button>(fm, name).PerformClick();

    private static void Select(Control fm, params string[] names)
    {
        foreach (ListViewItem item in List(fm).Items) item.Selected = names.Contains(item.Text);
    }

    /// <summary>Klick auf einen Spaltenkopf (ListView löst ColumnClick nur aus seinem Kopf aus).</summary>
    private static void SortBy(Control fm, int column) =>
        typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(List(fm), [new ColumnClickEventArgs(column)]);

    [Fact]
    public void List_ShowsSourceFilesOfType_NewestFirst_ColumnClicksSortAndToggle()
    {
        string live = TestEnv.NewDir(), chars = Path.Combine(live, Characters);
        // Text- und Wertordnung von Datum und Größe unterscheiden sich.
        Put(chars, "alpha.chf", new string('a', 3072), new DateTime(2024, 3, 5, 10, 0, 0));
        var beta = Put(chars, "beta.chf", new string('b', 12288), new DateTime(2025, 1, 20, 8, 30, 0));
        Put(chars, "gamma.chf", new string('g', 512), new DateTime(2024, 12, 28, 18, 0, 0));
        Put(chars, "notes.txt");
        Put(Path.Combine(live, Mappings), "layout_joy.xml");
        Put(Path.Combine(live, Mappings), "actionmaps.xml");
        Run(live, TestEnv.NewDir(), fm =>
        {
            Assert.Equal(["beta.chf", "gamma.chf", "alpha.chf"], Names(fm));
            Assert.Equal(["beta.chf", File.GetLastWriteTime(beta).ToString("dd.MM.yyyy HH:mm"), $"{12.0:F1} KB"],
                List(fm).Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            Assert.Contains(string.Format(Loc.Get("FM.FilesFound"), 3), Status(fm));

            SortBy(fm, 0);
            Assert.Equal(["alpha.chf", "beta.chf", "gamma.chf"], Names(fm));
            SortBy(fm, 0);
            Assert.Equal(["gamma.chf", "beta.chf", "alpha.chf"], Names(fm));
            SortBy(fm, 2);
            Assert.Equal(["gamma.chf", "alpha.chf", "beta.chf"], Names(fm));
            SortBy(fm, 1);
            Assert.Equal(["alpha.chf", "gamma.chf", "beta.chf"], Names(fm));

            Ui.Find<ComboBox>(fm, "comboBox3").SelectedIndex = 1;
            Assert.Equal(["layout_joy.xml"], Names(fm));
        });
    }

    [Fact]
    public void Copy_SelectionWithoutQuestion_AllFilesAskBeforeOverwriting()
    {
        string live = TestEnv.NewDir(), ptu = TestEnv.NewDir(), target = Path.Combine(ptu, Characters);
        Put(Path.Combine(live, Characters), "a.chf", "neu a");
        Put(Path.Combine(live, Characters), "b.chf", "neu b");
        Run(live, ptu, fm =>
        {
            var answers = new Queue<DialogResult>([DialogResult.No, DialogResult.Yes]);
            using var answer = Modal.Answer(_ => answers.Dequeue());
            // Ohne Kollision keine Rückfrage (ihr "Nein" ließe b.chf aus), der Zielordner entsteht.
            Select(fm, "b.chf");
            Click(fm, "roundedButton1");
            Assert.Equal(["b.chf"], Directory.GetFiles(target).Select(Path.GetFileName));
            Assert.Contains(string.Format(Loc.Get("FM.Copied"), 1, "PTU"), Status(fm));

            // Ohne Auswahl alle: b.chf liegt schon im Ziel, a.chf nun auch.
            var old = Put(target, "a.chf", "alt a");
            Click(fm, "roundedButton1");
            Assert.Equal("alt a", File.ReadAllText(old));
            Assert.Contains("a.chf", answer.Texts.Last());
            Assert.Contains(string.Format(Loc.Get("FM.OverwriteText"), 2), answer.Texts.Last());

            Click(fm, "roundedButton1");
            Assert.Equal(("neu a", "neu b"), (File.ReadAllText(old), File.ReadAllText(Path.Combine(target, "b.chf"))));
            Assert.Contains(string.Format(Loc.Get("FM.Copied"), 2, "PTU"), Status(fm));
        });
    }

    [Fact]
    public void Delete_AsksThenDeletesOnlyTheSelection()
    {
        string live = TestEnv.NewDir();
        var a = Put(Path.Combine(live, Characters), "a.chf");
        var b = Put(Path.Combine(live, Characters), "b.chf");
        Run(live, TestEnv.NewDir(), fm =>
        {
            var answers = new Queue<DialogResult>([DialogResult.No, DialogResult.Yes]);
            using var answer = Modal.Answer(_ => answers.Dequeue());
            Select(fm, "a.chf");
            Click(fm, "roundedButton2");
            Assert.True(File.Exists(a));
            Assert.Contains("a.chf", answer.Texts.Last());

            Click(fm, "roundedButton2");
            Assert.Equal((false, true), (File.Exists(a), File.Exists(b)));
            Assert.Equal(["b.chf"], Names(fm));
            Assert.Contains(string.Format(Loc.Get("FM.Deleted"), 1), Status(fm));
        });
    }

    [Fact]
    public void StatusLines_NoSelection_MissingFolder_SameSourceAndTarget()
    {
        string live = TestEnv.NewDir(), ptu = Path.Combine(TestEnv.Root, "fehlt");
        var a = Put(Path.Combine(live, Characters), "a.chf");
        Run(live, ptu, fm =>
        {
            Click(fm, "roundedButton2");
            Assert.Contains(Loc.Get("FM.NoSelection"), Status(fm));
            Assert.True(File.Exists(a));

            // Quelle gleich Ziel: das Ziel weicht aus.
            ComboBox source = Ui.Find<ComboBox>(fm, "comboBox1"), target = Ui.Find<ComboBox>(fm, "comboBox2");
            source.SelectedItem = "PTU";
            Assert.Equal(("LIVE", string.Format(Loc.Get("FM.CopyTo"), "LIVE")), (target.SelectedItem, Text(fm, "roundedButton1")));
            Assert.Empty(Names(fm));
            Assert.Contains(string.Format(Loc.Get("FM.FolderMissing"), Path.Combine(ptu, Characters)), Status(fm));

            target.SelectedItem = "PTU";
            Click(fm, "roundedButton1");
            Assert.Contains(Loc.Get("FM.SameFolder"), Status(fm));
        });
    }
}
