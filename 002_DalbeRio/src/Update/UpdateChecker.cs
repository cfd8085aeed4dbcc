/*
 * Checks a remote JSON manifest for a release newer than the running assembly, and opens a URL
 * given by the caller in the system's default handler. CheckForUpdateAsync returns the manifest
 * only when its version is higher, and null otherwise.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using NLog;

namespace DalbeRio.Update;

public static class UpdateChecker
{
    private const string UpdateUrl =
        "https://download.example/launcher/update/version.json";

    private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// One client is shared by all checks instead of being created per call.
    /// </summary>
    private static readonly HttpClient http = new HttpClient();

    public static async Task<UpdateInfo> CheckForUpdateAsync()
    {
        logger.Info("Starte Updateprüfung…");

        try
        {
            var json = await http.GetStringAsync(UpdateUrl);
            logger.Debug("Update-JSON empfangen: " + json);

            // By default, System.Text.Json matches property names case-sensitively, so the JSON
            // keys must be the same lowercase names as in UpdateInfo.
            var remote = System.Text.Json.JsonSerializer.Deserialize<UpdateInfo>(json);

            var localVersionString = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            
            if (remote == null)
            {
                logger.Warn("Update-JSON konnte nicht deserialisiert werden.");
                return null;
            }

            // If ProductVersion is null or not purely numeric (for example "1.2.0+abc"),
            // Version.Parse throws, and the catch below turns that into null.
            var local = Version.Parse(localVersionString);
            var online = Version.Parse(remote.version);

            logger.Info($"Lokale Version: {local}, Online-Version: {online}");

            // Versions are compared part by part, so 1.10.0 counts as newer than 1.9.0.
            if (online > local)
            {
                logger.Info("Neue Version verfügbar.");
                return remote;
            }

            logger.Info("Keine neue Version verfügbar.");
            return null;
        }
        catch (Exception ex)
        {
            // A network error, bad JSON or a version that cannot be parsed returns the same null
            // as "no update".
            logger.Error(ex, "Fehler bei der Updateprüfung.");
            return null;
        }
    }

    public static void OpenDownloadPage(string url)
    {
        try
        {
            // UseShellExecute lets the operating system open the URL with its default handler
            // instead of trying to run it as an executable.
            Process.Start(new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            logger.Error(ex, "Fehler beim Öffnen der Downloadseite.");
        }
    }
}
