using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DalbeRio.Classes;
using DalbeRio.Classes.Design;

namespace LamaControls;

/// <summary>
/// Shows the lines of a log file, newest at the end, coloured and filtered by level. A right
/// click on a line copies it to the clipboard.
/// </summary>
public class LogViewer : ListBox
{
    /// <summary>
    /// The first level word of a line is its level (NLog writes it in upper case before the
    /// message); a line without one, such as a stack trace line, keeps the level of the line before.
    /// </summary>
    private static readonly Regex LevelWord = new(@"\b(TRACE|DEBUG|INFO|WARN|ERROR|FATAL)\b");

    private readonly ToolTip _tip = new();
    private string _logFilePath = "";

    public LogViewer()
    {
        DrawMode = DrawMode.OwnerDrawFixed;
        BorderStyle = BorderStyle.None;
        IntegralHeight = false;
        HorizontalScrollbar = true;
        BackColor = Theme.LogBg;
        ForeColor = Theme.LogText;
        Font = Theme.Mono(9f);
        ItemHeight = Font.Height + 2;
    }

    public bool ShowError { get; set; } = true;
    public bool ShowWarn { get; set; } = true;
    public bool ShowInfo { get; set; } = true;

    /// <summary>Setting the path loads the file.</summary>
    public string LogFilePath
    {
        get => _logFilePath;
        set { _logFilePath = value; RefreshLog(); }
    }

    /// <summary>
    /// Reads the file again and shows the lines whose level is ticked. The file is opened with
    /// shared read/write access, because NLog keeps it open while the app runs.
    /// </summary>
    public void RefreshLog()
    {
        BeginUpdate();
        Items.Clear();
        try
        {
            if (!File.Exists(_logFilePath))
            {
                Items.Add(new Line(Loc.Get("Log.NotFound"), Theme.Warn));
            }
            else
            {
                using var stream = new FileStream(_logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                using var reader = new StreamReader(stream);
                string level = "INFO";
                string? text;
                while ((text = reader.ReadLine()) != null)
                {
                    var match = LevelWord.Match(text);
                    if (match.Success)
                        level = match.Value;
                    if (level is "ERROR" or "FATAL" ? ShowError : level == "WARN" ? ShowWarn : ShowInfo)
                        Items.Add(new Line(text, level is "ERROR" or "FATAL" ? Theme.DangerText : level == "WARN" ? Theme.Warn : Theme.LogText));
                }
            }
        }
        catch (Exception ex)
        {
            Items.Add(new Line(Loc.Get("Log.ReadError") + " " + ex.Message, Theme.DangerText));
        }
        // Monospaced font: the longest line is the widest.
        HorizontalExtent = Items.Count == 0 ? 0 : TextRenderer.MeasureText(Items.Cast<Line>().OrderByDescending(l => l.Text.Length).First().Text, Font).Width + 8;
        EndUpdate();
        if (Items.Count > 0)
            TopIndex = Items.Count - 1;
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        if (e.Index < 0)
            return;
        var line = (Line)Items[e.Index];
        using (var brush = new SolidBrush((e.State & DrawItemState.Selected) != 0 ? Theme.Selection : BackColor))
            e.Graphics.FillRectangle(brush, e.Bounds);
        TextRenderer.DrawText(e.Graphics, line.Text, Font, e.Bounds, line.Color,
            TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        int index = IndexFromPoint(e.Location);
        if (e.Button != MouseButtons.Right || index < 0)
            return;
        SelectedIndex = index;
        try
        {
            Clipboard.SetText(((Line)Items[index]).Text);
            _tip.Show(Loc.Get("Log.Copied"), this, e.X, e.Y + 16, 1500);
        }
        catch (Exception ex)
        {
            _tip.Show(Loc.Get("Log.CopyFailed") + " " + ex.Message, this, e.X, e.Y + 16, 3000);
        }
    }

    private sealed class Line(string text, Color color)
    {
        public string Text { get; } = text;
        public Color Color { get; } = color;
        public override string ToString() => Text;
    }
}
