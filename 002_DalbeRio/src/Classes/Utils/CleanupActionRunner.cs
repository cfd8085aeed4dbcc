/*
 * Runs an async action behind a menu item. The item stays disabled while the action runs, and the
 * start and the outcome go to both the status box and the log. An exception also shows an error
 * dialog, and the finally block re-enables the item in every case.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DalbeRio.Classes.Utils {

    public class CleanupActionRunner {
        private readonly UiStatusWriter      statusWriter;
        private readonly NLog.Logger         log;

        public CleanupActionRunner(UiStatusWriter writer, NLog.Logger logger) {
            statusWriter = writer;
            log          = logger;
        }

        public async Task RunAsync(
            ToolStripMenuItem menuItem,
            string startMessage,
            string successMessage,
            string errorMessage,
            Func<Task<bool>> action) {
            // Disabling the item first keeps a second click from starting the action again during
            // the await.
            menuItem.Enabled = false;
            try {
                statusWriter.Write(startMessage, Color.DodgerBlue);
                log.Info(startMessage);

                // A false result is treated as an expected failure: it is logged as a warning and
                // no dialog is shown.
                bool ok = await action();
                if (ok) {
                    statusWriter.Write(successMessage, Color.LimeGreen);
                    log.Info(successMessage);
                } else {
                    statusWriter.Write(errorMessage, Color.Red);
                    log.Warn(errorMessage);
                }
            } catch (Exception ex) {
                statusWriter.Write(errorMessage, Color.Red);
                log.Error(ex, errorMessage);
                MessageBox.Show(errorMessage + "\n\n" + ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } finally {
                menuItem.Enabled = true;
            }
        }
    }
}
