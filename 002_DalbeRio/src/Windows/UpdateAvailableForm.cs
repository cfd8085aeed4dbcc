/*
 * Dialog that offers a Velopack update. The constructor fills the localized texts and the release
 * notes from UpdateInfo. Install downloads with live progress and then applies the update and
 * restarts. Later just closes the dialog. Both buttons stay disabled while the download runs and
 * are re-enabled only if it fails, so the user can retry.
 */
using NLog;
using Velopack;

namespace DalbeRio.Windows
{
    public partial class UpdateAvailableForm : Form
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly UpdateManager _manager;
        private readonly UpdateInfo    _update;

        public UpdateAvailableForm(UpdateManager manager, UpdateInfo update)
        {
            InitializeComponent();
            Classes.Design.Theme.Apply(this);
            _manager = manager;
            _update  = update;

            var target = update.TargetFullRelease;
            // The localized Update.Title is a format string that receives the target version as
            // {0}.
            Text = string.Format(Classes.Loc.Get("Update.Title"), target.Version);
            lblHeading.Text  = Classes.Loc.Get("Update.Heading");
            btnDownload.Text = Classes.Loc.Get("Update.Install");
            btnLater.Text    = Classes.Loc.Get("Update.Later");

            var notes = target.NotesMarkdown?.Trim();
            // Line endings are normalized in two steps, e.g. "a\r\nb\nc" becomes "a\nb\nc" and
            // then "a\r\nb\r\nc", so a multiline TextBox breaks every line.
            txtNotes.Text = string.IsNullOrEmpty(notes)
                ? Classes.Loc.Get("Update.NoNotes")
                : notes.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        /// <summary>
        /// This is async void because it is an event handler; all exceptions are caught inside, so
        /// none escape to the message loop.
        /// </summary>
        private async void btnDownload_Click(object sender, EventArgs e)
        {
            btnDownload.Enabled = false;
            btnLater.Enabled    = false;
            progress.Value      = 0;
            progress.Visible        = true;
            lblProgress.Text        = Classes.Loc.Get("Update.Downloading");
            lblProgress.Visible     = true;

            try
            {
                // The callback may run off the UI thread, so it posts through BeginInvoke, and
                // only once the handle exists, because BeginInvoke needs one. Values are clamped
                // to 0–100.
                await _manager.DownloadUpdatesAsync(_update, p =>
                {
                    if (IsHandleCreated)
                    {
                        BeginInvoke(new Action(() => progress.Value = Math.Clamp(p, 0, 100)));
                    }
                });

                log.Info("Update {0} downloaded, restarting to apply.", _update.TargetFullRelease.Version);
                lblProgress.Text = Classes.Loc.Get("Update.Installing");
                // Velopack exits the process here to apply the update and restart, so the form
                // does not continue past this call.
                _manager.ApplyUpdatesAndRestart(_update);
            }
            catch (Exception ex)
            {
                log.Error(ex, "Update download/apply failed.");
                MessageBox.Show(this,
                    Classes.Loc.Get("Update.Error") + "\n\n" + ex.Message,
                    Classes.Loc.Get("Msg.Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // This restores the pre-download state so Install can be pressed again.
                progress.Visible    = false;
                lblProgress.Visible = false;
                btnDownload.Enabled = true;
                btnLater.Enabled    = true;
            }
        }

        /// <summary>
        /// Closes the dialog and records nothing, so the same update can be offered again.
        /// </summary>
        private void btnLater_Click(object sender, EventArgs e) => Close();

        private void UpdateAvailableForm_Load(object sender, EventArgs e) { }
    }
}
