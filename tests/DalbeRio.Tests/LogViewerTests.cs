// Das Log-Fenster (ShowLog mit LamaControls.LogViewer): Filter, Kopieren per Rechtsklick, fehlende Datei.
using System.Reflection;
using System.Windows.Forms;
using DalbeRio.Classes;
using DalbeRio.Windows;
using LamaControls;

namespace DalbeRio.Tests;

/// <summary>
/// Writes a log file into the app folder, opens the non-modal ShowLog form on it and inspects the
/// lines its LogViewer lists. Level checkboxes filter entries, a right click copies a line to the
/// clipboard, and a missing file yields a single localized notice. Each test rewrites the file, so
/// the results do not depend on earlier runs.
/// </summary>
public class LogViewerTests
{
    private static string LogFile => Path.Combine(TestEnv.AppFolder, "logs", "launcher.log");

    /// <summary>
    /// Entries have the form timestamp | level | source | text. The Trace constant has no level and
    /// belongs to the entry above it, here the error.
    /// </summary>
    private const string Error = "2026-01-01 10:00:02.0000 | ERROR | DalbeRio.Main | kaputt | System.IO.IOException: x";
    private const string Trace = "   at DalbeRio.Main.Foo()";
    private const string Warn = "2026-01-01 10:00:01.0000 | WARN | DalbeRio.Main | Achtung";
    private const string Info = "2026-01-01 10:00:00.0000 | INFO | DalbeRio.Main | gestartet";

    private static LogViewer Open(string[]? lines)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(LogFile)!);
        // Deleting first lets a null argument produce the missing-file case, even if an earlier
        // test left a log behind.
        File.Delete(LogFile);
        if (lines != null) File.WriteAllLines(LogFile, lines);
        var form = new ShowLog();
        // Show instead of ShowDialog returns at once, so the test can work with the form while it
        // is open.
        form.Show();
        return Ui.Find<LogViewer>(form, "logViewer1");
    }

    private static string[] Shown(LogViewer viewer) => viewer.Items.Cast<object>().Select(i => i.ToString()!).ToArray();

    [Fact]
    public void Filters_HideAndBringBackLevels_TraceLinesFollowTheirEntry()
    {
        Ui.Run(() =>
        {
            var viewer = Open([Info, Warn, Error, Trace]);
            var form = viewer.FindForm()!;
            Assert.Equal(new[] { Info, Warn, Error, Trace }, Shown(viewer));

            Ui.Find<CheckBox>(form, "CHB_Error").Checked = false;
            // Hiding errors also hides the trace line, because it follows its entry.
            Assert.Equal(new[] { Info, Warn }, Shown(viewer));
            Ui.Find<CheckBox>(form, "CHB_Warn").Checked = false;
            Ui.Find<CheckBox>(form, "CHB_Error").Checked = true;
            // The trace line comes back together with its error entry, and the file order is kept.
            Assert.Equal(new[] { Info, Error, Trace }, Shown(viewer));
            Ui.Find<CheckBox>(form, "CHB_Info").Checked = false;
            Assert.Equal(new[] { Error, Trace }, Shown(viewer));
        });
    }

    [Fact]
    public void RightClick_CopiesLineToClipboard()
    {
        Ui.Run(() =>
        {
            var viewer = Open([Info, Warn, Error]);
            // Row 1 holds the warning. The offset of (4, 2) puts the point inside that row's
            // rectangle instead of on its border.
            var point = viewer.GetItemRectangle(1).Location + new Size(4, 2);
            // OnMouseUp is protected, so reflection delivers a right-button release at that point.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(viewer, [new MouseEventArgs(MouseButtons.Right, 1, point.X, point.Y, 0)]);
            Assert.Equal(Warn, Clipboard.GetText());
        });
    }

    [Fact]
    public void MissingFile_SaysSo()
    {
        // A null argument leaves no file, so the list holds just the localized not-found text.
        Ui.Run(() => Assert.Equal(new[] { Loc.Get("Log.NotFound") }, Shown(Open(null))));
    }
}
