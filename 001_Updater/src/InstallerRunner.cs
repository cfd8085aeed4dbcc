using System.Diagnostics;
using NLog;

namespace Updater
{
    public static class InstallerRunner
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Startet den Installer mit den Argumenten und wartet bis zum Timeout auf sein Ende.
        /// Liefert den Exit-Code des Installers, oder -1, wenn er nicht startet oder das Timeout
        /// abläuft (der Installer läuft dann weiter).
        /// </summary>
        public static int RunInstallerAndWait(string path, string arguments, TimeSpan timeout)
        {
            try
            {
                using var process = Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false });
                return process != null && process.WaitForExit((int)timeout.TotalMilliseconds) ? process.ExitCode : -1;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Installer konnte nicht gestartet werden: {0}", path);
                return -1;
            }
        }
    }
}
