/*
 * Recursively deletes the whole folder under local application data on a pool thread. The result
 * is true only when the folder existed and the delete finished. A missing folder and a failed
 * delete both return false, and the reason shows only in the NLog log.
 */
using NLog;

namespace DalbeRio.Classes
{
    public class ShaderCleaner
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly string _shaderFolderPath;

        public ShaderCleaner()
        {
            _shaderFolderPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Star Citizen");
        }

        public async Task<bool> CleanAsync()
        {
            try
            {
                string folder = Environment.ExpandEnvironmentVariables(_shaderFolderPath);

                if (!Directory.Exists(folder))
                {
                    log.Warn("Shader folder not found: " + folder);
                    return false;
                }

                log.Info("Deleting shader folder: " + folder);

                await Task.Run(() =>
                {
                    // Recursive delete; one locked file throws and can leave the folder partly
                    // deleted.
                    Directory.Delete(folder, true);
                });

                log.Info("Shader folder deleted successfully.");
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error deleting shader folder.");
                return false;
            }
        }
    }
}
