/*
 * Deletes cache subfolders under the roaming application-data folder held in _eacFolderPath, but
 * only while none of three named processes is running. CleanCacheAsync calls IsEacRunning first,
 * then deletes on a thread-pool task each direct subdirectory whose name is longer than 20
 * characters, counting the successes. The result encodes the outcome: the count deleted, 0 for a
 * missing folder, -1 while a process runs, -2 for any other failure. Every outcome is logged
 * through NLog.
 */
using System.Diagnostics;
using NLog;

namespace DalbeRio.Classes
{
    public class EasyAntiCheatCleaner
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly string _eacFolderPath;

        public EasyAntiCheatCleaner()
        {
            _eacFolderPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "EasyAntiCheat");
        }

        /// <summary>
        /// Checks whether any known EAC process is currently running on the system.
        /// </summary>
        public bool IsEacRunning()
        {
            try
            {
                string[] eacProcesses = { "EasyAntiCheat", "EasyAntiCheat_EOS", "EasyAntiCheatLauncher" };

                // Any stops at the first name with at least one running process.
                return eacProcesses.Any(name => Process.GetProcessesByName(name).Length > 0);
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error checking if EasyAntiCheat is running.");
                // A failed check reads as "not running", so CleanCacheAsync goes on to delete.
                return false;
            }
        }

        /// <summary>
        /// Deletes all EasyAntiCheat subdirectories with long names (length > 20).
        /// Returns the count of deleted directories or error codes: -1 if EAC is running, -2 on unexpected errors.
        /// </summary>
        public async Task<int> CleanCacheAsync()
        {
            try
            {
                if (IsEacRunning())
                {
                    log.Warn("EasyAntiCheat is running – cache will not be cleared.");
                    return -1;
                }

                if (!Directory.Exists(_eacFolderPath))
                {
                    log.Warn("EasyAntiCheat folder not found: " + _eacFolderPath);
                    // Returns 0, the same value as a folder with nothing to delete.
                    return 0;
                }

                var directoryInfo = new DirectoryInfo(_eacFolderPath);
                int deletedCount = 0;

                // deletedCount is captured and changed only inside this one task, and it is read
                // only after the await.
                await Task.Run(() =>
                {
                    foreach (var dir in directoryInfo.GetDirectories())
                    {
                        // Only names over 20 characters qualify: a 21-character name is deleted, a
                        // 20-character one is kept, and loose files in the folder are never
                        // touched.
                        if (dir.Name.Length > 20)
                        {
                            try
                            {
                                dir.Delete(true);
                                deletedCount++;
                                log.Info("EAC cache cleared: " + dir.FullName);
                            }
                            catch (Exception ex)
                            {
                                // A folder that fails is logged, not counted, and the loop
                                // continues with the rest.
                                log.Error(ex, "Error deleting " + dir.FullName);
                            }
                        }
                    }
                });

                return deletedCount;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Unexpected error clearing EasyAntiCheat cache.");
                // Reached for errors outside the per-folder try, such as GetDirectories throwing.
                return -2;
            }
        }
    }
}
