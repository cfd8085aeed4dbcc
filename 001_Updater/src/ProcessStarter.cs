/*
 * Starts an external executable without a window and reports whether the launch succeeded, logging
 * either result.
 */
using NLog;

namespace Updater
{
    public static class ProcessStarter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns true as soon as the start succeeds and does not wait for the process to exit;
        /// null args become an empty string. Disposing the handle does not end the process.
        /// </summary>
        public static bool StartProcess(string exePath, string args = null!)
        {
            try
            {
                using var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = exePath,
                    Arguments = args ?? string.Empty,
                    UseShellExecute = false,
                    CreateNoWindow = true
                });
                Logger.Info("Prozess gestartet: {0} {1}", exePath, args);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Prozessstart fehlgeschlagen: {0}", exePath);
                return false;
            }
        }
    }
}
