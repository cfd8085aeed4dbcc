/*
 * Fetches the update configuration as JSON from a URL and, if that yields nothing, from an
 * update-config.json beside the executable. Environment variables can then override the URL, the
 * channel and the force flag. LoadEffectiveConfigAsync drives this path: it picks the URL, calls
 * LoadFromUrlAsync, falls back to LoadFromFile on null, and then applies the overrides to the
 * returned object. IsInStagedRollout separately decides whether this machine takes part, from the
 * rollout percentage and a stable hash of a client id. UpdateSettings here holds mutable static
 * defaults, including the download retry limits that UpdaterCore reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Updater.Config
{
    public static class ConfigLoader
    {
        /// <summary>
        /// One client is shared by all calls. Its 60-second timeout raises an exception that
        /// LoadFromUrlAsync turns into null.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        public static async Task<UpdateConfig?> LoadFromUrlAsync(string url, CancellationToken ct = default)
        {
            // Any failure yields null, such as an error status, a timeout or malformed JSON. The
            // exception reaches the caller only when ct itself is cancelled.
            try
            {
                using (var response = await _http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct))
                {
                    response.EnsureSuccessStatusCode();
                    var json = await response.Content.ReadAsStringAsync(ct);
                    // A body that is the JSON literal null also yields null. Properties missing
                    // from the JSON keep the defaults set in UpdateConfig.
                    return JsonSerializer.Deserialize<UpdateConfig>(json, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
            }
            catch when (!ct.IsCancellationRequested)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike LoadFromUrlAsync, this throws to the caller on a missing file or invalid JSON,
        /// and throws InvalidDataException when the JSON is null.
        /// </summary>
        public static UpdateConfig LoadFromFile(string path)
        {
            var json = File.ReadAllText(path);
            return JsonSerializer.Deserialize<UpdateConfig>(json, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            }) ?? throw new InvalidDataException("Konfiguration konnte nicht deserialisiert werden.");
        }

        public static async Task<UpdateConfig?> LoadEffectiveConfigAsync(string urlFromSettings, CancellationToken ct = default)
        {
            // UPDATER_URL replaces the URL passed in, but only when it is set and not blank.
            var envUrl = Environment.GetEnvironmentVariable("UPDATER_URL");
            var url = string.IsNullOrWhiteSpace(envUrl) ? urlFromSettings : envUrl;

            // Network errors return null here, a cancelled ct throws. Only on null is the local
            // update-config.json tried; a parse error in that file throws instead of returning null.
            var cfg = await LoadFromUrlAsync(url, ct);

            if (cfg == null)
            {
                var localPath = Path.Combine(AppContext.BaseDirectory, "update-config.json");
                if (File.Exists(localPath))
                    cfg = LoadFromFile(localPath);
            }

            if (cfg == null) return null;

            var envChannel = Environment.GetEnvironmentVariable("UPDATER_CHANNEL");
            if (!string.IsNullOrWhiteSpace(envChannel))
                cfg.Channel = envChannel;

            var envForce = Environment.GetEnvironmentVariable("UPDATER_FORCE");
            // Only values that bool.TryParse accepts take effect, such as true or False. Values
            // like 1 or yes leave ForceUpdate as loaded.
            if (!string.IsNullOrWhiteSpace(envForce) && bool.TryParse(envForce, out var force))
                cfg.ForceUpdate = force;

            return cfg;
        }

        public static bool IsInStagedRollout(UpdateConfig? cfg, string? clientId)
        {
            // When there is no rollout section, or it is disabled, every client is included.
            if (cfg?.StagedRollout == null || !cfg.StagedRollout.Enabled)
                return true;

            // Out-of-range values are clamped, so 150 acts as 100 and -5 as 0. Both extremes
            // return before any hashing.
            var pct = Math.Clamp(cfg.StagedRollout.Percentage, 0, 100);
            if (pct == 100) return true;
            if (pct == 0) return false;

            // The same id always falls into the same bucket, so a client stays in or out across
            // runs while the percentage is unchanged. For example, with 30, buckets 0 to 29 are
            // included.
            var idInput = clientId ?? Environment.MachineName;
            var hash = ComputeDeterministicHash(idInput);
            var bucket = (int)(hash % 100);
            return bucket < pct;
        }

        /// <summary>
        /// This is 32-bit FNV-1a over the UTF-8 bytes. Unlike string.GetHashCode, which is
        /// randomized per process on .NET Core, it gives the same value on every run.
        /// </summary>
        private static uint ComputeDeterministicHash(string input)
        {
            uint hash = 2166136261;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(input))
            {
                hash = hash ^ b;
                hash = unchecked(hash * 16777619);
            }
            return hash;
        }
    }

    public class UpdateConfig
    {
        public string Name { get; set; } = "";
        public string Channel { get; set; } = "stable";
        public string Version { get; set; } = "0.0.0";
        public List<UpdateFile> Files { get; set; } = new List<UpdateFile>();
        public string Notes { get; set; } = "";
        public string MinClientVersion { get; set; } = "0.0.0";
        /// <summary>
        /// Defaults to a disabled rollout, but a JSON null can set it to null. IsInStagedRollout
        /// treats null as disabled.
        /// </summary>
        public StagedRollout StagedRollout { get; set; } = new StagedRollout();
        public bool ForceUpdate { get; set; }
        public DateTime PublishedAt { get; set; }
    }

    public class StagedRollout
    {
        public bool Enabled { get; set; }
        public int Percentage { get; set; }
    }

    /// <summary>
    /// Eintrag in UpdateConfig.Files; seine Felder liest niemand.
    /// </summary>
    public class UpdateFile
    {
    }

    /// <summary>
    /// Shares its name with Updater.UpdateSettings. UpdaterCore reaches this class as
    /// Config.UpdateSettings.
    /// </summary>
    public static class UpdateSettings
    {
        /// <summary>
        /// The path is recomputed on each access. EnsureTempFolder has to run before anything
        /// writes to TempDownloadFile.
        /// </summary>
        public static string TempFolder => Path.Combine(Path.GetTempPath(), "Updater");
        public static string TempDownloadFile => Path.Combine(TempFolder, "update-download.tmp");

        public static void EnsureTempFolder()
        {
            if (!Directory.Exists(TempFolder))
                Directory.CreateDirectory(TempFolder);
        }
        public static string UpdateInfoUrl { get; set; } = "https://updates.example.com/update-config.json";
        public static string InstallationPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "DalbeRio");
        public static string ExecutableName { get; set; } = "DalbeRio.exe";
        public static string InstallerArgumentsWindows { get; set; } = "/VERYSILENT /NORESTART";
        public static int DownloadMaxAttempts { get; set; } = 3;
        /// <summary>
        /// The wait before retry n is n times this value. With 2 seconds, that means waits of 2 and
        /// 4 seconds before attempts 2 and 3.
        /// </summary>
        public static TimeSpan DownloadBackoffBase { get; set; } = TimeSpan.FromSeconds(2);
    }
}
