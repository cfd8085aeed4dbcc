/*
 * Lists character files (*.chf) or keymap files (layout_*.xml) from the configured LIVE or PTU
 * folder, and copies them to the other environment or deletes them. The Load handler reads the
 * settings and presets the three combos, with _loading holding back Combo_Changed until one
 * explicit refresh runs. Copy and delete work out their folders from the current combo selections
 * plus the settings, ask for confirmation in a message box, and then reload the list. Every
 * outcome is appended as a timestamped, coloured line to the read-only status box. Column clicks
 * sort the rows through a comparer that parses the size and date text back into numbers.
 */
using DalbeRio.Classes;
using DalbeRio.Classes.Design;
using NLog;

namespace DalbeRio.Windows;

public partial class FileManagerForm : Form
{
    private static readonly Logger log = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// The Load handler fills it, and every folder lookup reads from it.
    /// </summary>
    private SettingsRoot _settings;
    /// <summary>
    /// Column 1 is the date column, and _sortAscending starts false, so the list opens newest
    /// first; RefreshFileList reapplies this sort after every reload.
    /// </summary>
    private int _sortColumn = 1;
    private bool _sortAscending;
    /// <summary>
    /// True only while the Load handler presets the combos, so Combo_Changed neither swaps targets
    /// nor refreshes three times before the one explicit refresh.
    /// </summary>
    private bool _loading;

    /// <summary>
    /// Controls must exist before theming, and localization overwrites the designer texts.
    /// ApplyLocalization also rebuilds comboBox3's items, and IsKeymapType relies only on index 1
    /// meaning keymap, so the item order Character, Keymap must be kept.
    /// </summary>
    public FileManagerForm()
    {
        InitializeComponent();
        Theme.Apply(this);
        ApplyLocalization();
        SetupContextMenu();
    }

    private void ApplyLocalization()
    {
        Text = Loc.Get("Window.FileManager");
        label1.Text = Loc.Get("FM.Source");
        label2.Text = Loc.Get("FM.Target");
        label3.Text = Loc.Get("FM.Type");

        comboBox3.Items.Clear();
        comboBox3.Items.AddRange([Loc.Get("FM.TypeCharacter"), Loc.Get("FM.TypeKeymap")]);

        columnHeader1.Text = Loc.Get("FM.ColName");
        columnHeader2.Text = Loc.Get("FM.ColDate");
        columnHeader3.Text = Loc.Get("FM.ColSize");

        roundedButton2.Text = Loc.Get("FM.Delete");
        roundedButton3.Text = Loc.Get("Btn.Close");

        // Re-position dependent labels so they follow the combos (lengths differ per language)
        comboBox1.Left = label1.Left + MeasureLabel(label1) + 14;
        label2.Left = comboBox2.Left - 14 - MeasureLabel(label2);
        label3.Left = comboBox3.Left - 14 - MeasureLabel(label3);
    }

    /// <summary>
    /// With Size.Empty and NoPadding, this returns the bare single-line text width with no extra
    /// margin.
    /// </summary>
    private static int MeasureLabel(Label l) =>
        TextRenderer.MeasureText(l.Text, l.Font, Size.Empty, TextFormatFlags.NoPadding).Width;

    /// <summary>
    /// An index of 0 or -1 (no selection) both count as character files.
    /// </summary>
    private bool IsKeymapType => comboBox3.SelectedIndex == 1;

    // ---------------------------------------------------------------
    // Context Menu
    // ---------------------------------------------------------------
    private void SetupContextMenu()
    {
        // Delete reuses the button handler. Copy goes through GetSelectedFileNames, but because
        // the menu never opens without a selection, it always copies the selected rows rather than
        // the whole list.
        var menu = new ContextMenuStrip();
        menu.Renderer = new LamaDarkRenderer();
        menu.BackColor = Theme.Bar;
        menu.ForeColor = Theme.Text;
        menu.Font = Theme.Ui(9.75f);
        var copyItem = new ToolStripMenuItem(Loc.Get("FM.CopyMenu"));
        copyItem.Click += (s, e) => CopyFiles(GetSelectedFileNames());

        var deleteItem = new ToolStripMenuItem(Loc.Get("FM.Delete"));
        deleteItem.ForeColor = Theme.DangerText;
        deleteItem.Click += BtnDelete_Click;

        menu.Items.Add(copyItem);
        menu.Items.Add(new ToolStripSeparator());
        menu.Items.Add(deleteItem);

        menu.Opening += (s, e) => { e.Cancel = listView1.SelectedItems.Count == 0; };

        listView1.ContextMenuStrip = menu;
    }

    // ---------------------------------------------------------------
    // Load & Refresh
    // ---------------------------------------------------------------
    private void FileManagerForm_Load(object sender, EventArgs e)
    {
        _settings = SettingsManager.Load();
        _loading = true;
        // Index 0 is LIVE in comboBox1 and PTU in comboBox2 (designer item order), so the default
        // direction is LIVE to PTU.
        comboBox1.SelectedIndex = 0;
        comboBox2.SelectedIndex = 0; // PTU
        comboBox3.SelectedIndex = 0; // Character
        _loading = false;
        // Runs after _loading is cleared, so the list and the button text are built exactly once,
        // after the settings are available.
        UpdateCopyButtonText();
        RefreshFileList();
    }

    /// <summary>
    /// Shared by all three combos. Only a source change triggers the swap, and changing comboBox2
    /// alone never does, so a matching pair set that way is stopped by the same-folder check in
    /// CopyFiles.
    /// </summary>
    private void Combo_Changed(object sender, EventArgs e)
    {
        if (_loading) return;

        // If source and target collide, swap the other one
        if (sender == comboBox1)
        {
            string src = comboBox1.SelectedItem?.ToString() ?? "";
            string? dst = comboBox2.SelectedItem?.ToString();
            // For example, with target PTU, choosing PTU as source sets the target to LIVE. That
            // assignment re-enters this handler with sender comboBox2, which only updates the
            // button text.
            if (src == dst)
                comboBox2.SelectedItem = src == "LIVE" ? "PTU" : "LIVE";
        }

        UpdateCopyButtonText();
        // The list always shows the source folder, so a change of target needs no reload.
        if (sender == comboBox1 || sender == comboBox3)
            RefreshFileList();
    }

    private void RefreshFileList()
    {
        // Cleared first, so a missing folder leaves an empty list rather than stale rows.
        listView1.Items.Clear();

        string source = GetSourceFolder();
        if (!Directory.Exists(source))
        {
            WriteStatus(string.Format(Loc.Get("FM.FolderMissing"), source), Theme.Warn);
            return;
        }

        string pattern = GetPattern();
        // Searches only the top directory, not subfolders.
        string[] files = Directory.GetFiles(source, pattern);

        foreach (var file in files)
        {
            var info = new FileInfo(file);
            var item = new ListViewItem(info.Name);
            // This format must match the one the comparer parses for column 1, or date sorting
            // falls back to plain text comparison.
            item.SubItems.Add(info.LastWriteTime.ToString("dd.MM.yyyy HH:mm"));
            // For example, 2560 bytes is shown as 2.5 KB, with one decimal and the current
            // culture's decimal separator.
            item.SubItems.Add($"{info.Length / 1024.0:F1} KB");
            listView1.Items.Add(item);
        }

        if (_sortColumn >= 0)
        {
            listView1.ListViewItemSorter = new ListViewComparer(_sortColumn, _sortAscending);
            listView1.Sort();
        }

        WriteStatus(string.Format(Loc.Get("FM.FilesFound"), files.Length), Theme.AccentText);
    }

    // ---------------------------------------------------------------
    // Folder & Pattern Logic (configured paths, not hardcoded)
    // ---------------------------------------------------------------
    private string GetSourceFolder()
    {
        // Any selection other than "PTU", including no selection, resolves to the live folder.
        string root = (comboBox1.SelectedItem?.ToString() ?? "LIVE") == "PTU"
            ? _settings.FolderPath.PtuFolder
            : _settings.FolderPath.LiveFolder;

        string sub = IsKeymapType ? PathProvider.MappingPath : PathProvider.CharacterPath;
        return Path.Combine(root, sub);
    }

    private string GetDestFolder()
    {
        // Defaults to the PTU folder when nothing is selected, mirroring the source default of
        // LIVE.
        string root = (comboBox2.SelectedItem?.ToString() ?? "PTU") == "PTU"
            ? _settings.FolderPath.PtuFolder
            : _settings.FolderPath.LiveFolder;

        string sub = IsKeymapType ? PathProvider.MappingPath : PathProvider.CharacterPath;
        return Path.Combine(root, sub);
    }

    private string GetPattern()
    {
        return IsKeymapType ? "layout_*.xml" : "*.chf";
    }

    private void UpdateCopyButtonText()
    {
        // The button text names the target combo's raw item text.
        string target = comboBox2.SelectedItem?.ToString() ?? "Ziel";
        roundedButton1.Text = string.Format(Loc.Get("FM.CopyTo"), target);
    }

    /// <summary>
    /// Returns the selected names, or every listed name if nothing is selected. An empty list
    /// yields an empty array, which CopyFiles reports as no files.
    /// </summary>
    private string[] GetSelectedFileNames()
    {
        if (listView1.SelectedItems.Count > 0)
        {
            var names = new string[listView1.SelectedItems.Count];
            for (int i = 0; i < listView1.SelectedItems.Count; i++)
                names[i] = listView1.SelectedItems[i].Text;
            return names;
        }

        // Nothing selected → copy everything
        var allNames = new string[listView1.Items.Count];
        for (int i = 0; i < listView1.Items.Count; i++)
            allNames[i] = listView1.Items[i].Text;
        return allNames;
    }

    // ---------------------------------------------------------------
    // Copy
    // ---------------------------------------------------------------
    private void CopyFiles(string[] fileNames)
    {
        string source = GetSourceFolder();
        string dest = GetDestFolder();

        // The check ignores case, so it catches both equal combo choices and two settings paths
        // that differ only in case.
        if (source.Equals(dest, StringComparison.OrdinalIgnoreCase))
        {
            WriteStatus(Loc.Get("FM.SameFolder"), Theme.DangerText);
            return;
        }

        if (fileNames.Length == 0)
        {
            WriteStatus(Loc.Get("FM.NoFiles"), Theme.Warn);
            return;
        }

        // Collect colliding files
        var collisions = new List<string>();
        foreach (string name in fileNames)
        {
            string destFile = Path.Combine(dest, name);
            if (File.Exists(destFile))
                collisions.Add(name);
        }

        if (collisions.Count > 0)
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(string.Format(Loc.Get("FM.OverwriteText"), collisions.Count) + "\n");
            foreach (string f in collisions)
                sb.AppendLine("  • " + f);
            sb.AppendLine("\n" + Loc.Get("FM.Continue"));

            var result = MessageBox.Show(sb.ToString(), Loc.Get("FM.OverwriteTitle"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (result != DialogResult.Yes)
                return;
        }

        try
        {
            // Creates the target subfolder when it does not exist yet.
            Directory.CreateDirectory(dest);
            int copied = 0;
            foreach (string name in fileNames)
            {
                string sourcePath = Path.Combine(source, name);
                string destPath = Path.Combine(dest, name);
                // Overwriting is allowed here because any collision was either confirmed above or
                // did not exist. If one copy throws, the earlier copies stay in place and the list
                // is not refreshed.
                File.Copy(sourcePath, destPath, overwrite: true);
                log.Info($"Copied: {sourcePath} -> {destPath}");
                copied++;
            }

            string target = comboBox2.SelectedItem?.ToString() ?? "Ziel";
            WriteStatus(string.Format(Loc.Get("FM.Copied"), copied, target), Theme.Ok);
            RefreshFileList();
        }
        catch (Exception ex)
        {
            log.Error(ex, "Error copying files.");
            WriteStatus(string.Format(Loc.Get("FM.Error"), ex.Message), Theme.DangerText);
        }
    }

    private void BtnCopy_Click(object sender, EventArgs e)
    {
        CopyFiles(GetSelectedFileNames());
    }

    // ---------------------------------------------------------------
    // Delete
    // ---------------------------------------------------------------
    private void BtnDelete_Click(object sender, EventArgs e)
    {
        // Unlike copy, delete never falls back to the whole list; it needs an explicit selection.
        if (listView1.SelectedItems.Count == 0)
        {
            WriteStatus(Loc.Get("FM.NoSelection"), Theme.Warn);
            return;
        }

        var sb = new System.Text.StringBuilder();
        foreach (ListViewItem item in listView1.SelectedItems)
            sb.AppendLine("  • " + item.Text);

        var result = MessageBox.Show(
            $"{Loc.Get("FM.DeleteConfirm")}\n\n{sb}",
            Loc.Get("FM.DeleteTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
            MessageBoxDefaultButton.Button2);

        if (result != DialogResult.Yes) return;

        string source = GetSourceFolder();
        int deleted = 0;
        try
        {
            foreach (ListViewItem item in listView1.SelectedItems)
            {
                // Deletes from the current source folder, which is the folder the list was built
                // from.
                string filePath = Path.Combine(source, item.Text);
                File.Delete(filePath);
                log.Info($"Deleted: {filePath}");
                deleted++;
            }

            WriteStatus(string.Format(Loc.Get("FM.Deleted"), deleted), Theme.Warn);
            RefreshFileList();
        }
        catch (Exception ex)
        {
            log.Error(ex, "Error deleting files.");
            WriteStatus(string.Format(Loc.Get("FM.Error"), ex.Message), Theme.DangerText);
        }
    }

    private void BtnClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    // ---------------------------------------------------------------
    // ListView Column Sort
    // ---------------------------------------------------------------
    private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
    {
        // Clicking the active column flips the direction; a new column always starts ascending.
        if (e.Column == _sortColumn)
        {
            _sortAscending = !_sortAscending;
        }
        else
        {
            _sortColumn = e.Column;
            _sortAscending = true;
        }

        listView1.ListViewItemSorter = new ListViewComparer(_sortColumn, _sortAscending);
        listView1.Sort();
    }

    /// <summary>
    /// Column 2 compares the sizes as numbers after stripping " KB", and column 1 compares parsed
    /// dates. If either value fails to parse, or for any other column, the text is compared
    /// ordinally, ignoring case.
    /// </summary>
    private sealed class ListViewComparer(int col, bool asc) : System.Collections.IComparer
    {
        public int Compare(object? x, object? y)
        {
            var ix = (ListViewItem)x!;
            var iy = (ListViewItem)y!;
            string a = col < ix.SubItems.Count ? ix.SubItems[col].Text : "";
            string b = col < iy.SubItems.Count ? iy.SubItems[col].Text : "";
            int result;
            if (col == 2 &&
                double.TryParse(a.Replace(" KB", ""), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture,
                    out double ax) &&
                double.TryParse(b.Replace(" KB", ""), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture,
                    out double bx))
                result = ax.CompareTo(bx);
            else if (col == 1 &&
                DateTime.TryParseExact(a, "dd.MM.yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out DateTime ad) &&
                DateTime.TryParseExact(b, "dd.MM.yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out DateTime bd))
                result = ad.CompareTo(bd);
            else
                result = string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
            // Descending order is produced by negating the result, for example 1 becomes -1.
            return asc ? result : -result;
        }
    }

    // ---------------------------------------------------------------
    // Status
    // ---------------------------------------------------------------
    private void WriteStatus(string msg, Color color)
    {
        // The caret is moved to the end and the colour is set before appending, so only the new
        // line takes that colour. Resetting to ForeColor afterwards keeps later text from
        // inheriting it, and ScrollToCaret keeps the newest line visible.
        string line = $"[{DateTime.Now:HH:mm:ss}] {msg}";
        richTextBox1.SelectionStart = richTextBox1.TextLength;
        richTextBox1.SelectionLength = 0;
        richTextBox1.SelectionColor = color;
        richTextBox1.AppendText(line + Environment.NewLine);
        richTextBox1.SelectionColor = richTextBox1.ForeColor;
        richTextBox1.ScrollToCaret();
    }
}
