/*
 * Dialog that shows the launcher's log file in a LogViewer and lets the user filter it by level.
 * The file path is assigned to the viewer in the Load handler. Each of the three level check boxes
 * copies its state to the matching Show flag on the viewer and calls RefreshLog, so the filter
 * applies at once.
 */
using LamaControls;
using DalbeRio.Classes;
using DalbeRio.Classes.Design;
using System;
using System.IO;
using System.Windows.Forms;

namespace DalbeRio.Windows;

public partial class ShowLog : Form
{
    private FileSystemWatcher _watcher = null!;
    private readonly string _logPath;

    public ShowLog()
    {
        _logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velmerex", "DalbeRio", "logs", "launcher.log");
        InitializeComponent();
        Theme.Apply(this);
        // The localized texts replace the fixed ones set in InitializeComponent, so these lines
        // must run after it.
        Text = Loc.Get("Window.Log");
        label1.Text = Loc.Get("Log.Tip");
        RBTN_Close.Text = Loc.Get("Btn.Close");
    }

    private void RBTN_Close_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void ShowLog_Load(object sender, EventArgs e)
    {
        // The path points to launcher.log in a logs folder under the roaming application-data
        // directory.
        logViewer1.LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                              "Velmerex", "DalbeRio", "logs", "launcher.log");
    }

    private void chkError_CheckedChanged(object sender, EventArgs e)
    {
        // The filter flag is set before RefreshLog so the redraw already uses the new state.
        logViewer1.ShowError = CHB_Error.Checked;
        logViewer1.RefreshLog();
    }

    private void chkWarn_CheckedChanged(object sender, EventArgs e)
    {
        logViewer1.ShowWarn = CHB_Warn.Checked;
        logViewer1.RefreshLog();
    }

    private void chkInfo_CheckedChanged(object sender, EventArgs e)
    {
        logViewer1.ShowInfo = CHB_Info.Checked;
        logViewer1.RefreshLog();
    }
}
