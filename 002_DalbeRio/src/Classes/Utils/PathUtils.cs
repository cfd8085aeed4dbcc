/*
 * Tests whether a directory can really be written by creating and deleting a small probe file in
 * it, and logs why each negative result occurred.
 */
using System.IO;
using NLog;

namespace DalbeRio.Classes.Utils {
    public static class PathUtils {

        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public static bool IsDirectoryWritable(string path) {
            try {
                if (string.IsNullOrWhiteSpace(path)) {
                    log.Warn("Validation failed: path is empty.");
                    return false;
                }

                if (!Directory.Exists(path)) {
                    log.Warn($"Validation failed: directory does not exist: {path}");
                    return false;
                }

                // The probe name is fixed, so an existing file with that name is overwritten and
                // then removed. Any exception from the write or the delete gives false.
                string testFile = Path.Combine(path, ".__write_test.tmp");
                File.WriteAllText(testFile, "test");
                File.Delete(testFile);

                log.Info($"Validation successful: directory is writable: {path}");
                return true;
            } catch (System.Exception ex) {
                log.Error(ex, $"Validation failed: directory is NOT writable: {path}");
                return false;
            }
        }
    }
}
