/*
 * Runs the update steps: it reads update information as JSON, downloads the installer named there
 * with retries, and checks the file's SHA-256 against the expected hex value. It also provides a
 * rollback of the install folder and a process check after restart. All HTTP requests go through
 * one static client built by CreateHttpClient. The download is written to destPath plus .tmp and
 * renamed only after the hash matches, so destPath ends up either absent or holding a verified
 * file. RollbackAsync and PerformHealthCheckAsync share no state with the download path.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Updater.Config;

namespace Updater
{
    /// <summary>
    /// Kern des Auto-Updaters.
    /// </summary>
    public class UpdaterCore
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private static HttpClient CreateHttpClient()
        {
            // Gzip and deflate responses are decompressed transparently. The User-Agent is set
            // once and applies to every request on the shared client.
            var client = new HttpClient(new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            })
            {
                Timeout = TimeSpan.FromSeconds(60)
            };
            client.DefaultRequestHeaders.UserAgent.ParseAdd("DalbeRio-Updater/1.0");
            return client;
        }

        private static readonly HttpClient Http = CreateHttpClient();

        // -------------------------------------------------------
        // 1. Update-Info vom Server laden
        // -------------------------------------------------------
        public async Task<UpdateInfo?> LoadUpdateInfoAsync(string url, CancellationToken ct)
        {
            // Every exception is logged and turned into null, cancellation included.
            // ConfigLoader.LoadFromUrlAsync differs here, because it lets cancellation escape.
            try
            {
                using var resp = await Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct);
                resp.EnsureSuccessStatusCode();

                var json = await resp.Content.ReadAsStringAsync(ct);
                return JsonSerializer.Deserialize<UpdateInfo>(json,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "LoadUpdateInfo failed");
                return null;
            }
        }

        // -------------------------------------------------------
        // 2. Download + SHA256-Prüfung (max. 3 Versuche)
        // -------------------------------------------------------
        public async Task<(bool ok, string? error)> DownloadWithResumeAndVerifyAsync(
            UpdateInfo info,
            string destPath,
            IProgress<int> progress,
            CancellationToken ct)
        {
            // Temp-Datei: download in eine .tmp, dann umbenennen (atomar)
            var tmpPath = destPath + ".tmp";

            // Both files are removed first, so no earlier data is reused. The final File.Move
            // would also throw if destPath already existed.
            if (File.Exists(tmpPath))
                File.Delete(tmpPath);        // sauberer Neu-Start

            if (File.Exists(destPath))
                File.Delete(destPath);

            // The limit comes from Updater.Config.UpdateSettings, not from the UpdateSettings in
            // this namespace. A value below 1 skips the loop and reaches the generic failure at
            // the end.
            for (int attempt = 1; attempt <= Config.UpdateSettings.DownloadMaxAttempts; attempt++)
            {
                try
                {
                    Logger.Info("Download Versuch {0}/3: {1}", attempt, info.Url);
                    await DownloadFileAsync(info.Url, tmpPath, progress, ct);

                    Logger.Info("Download abgeschlossen, pruefe SHA256...");
                    // A hash mismatch returns at once. Only exceptions lead to another attempt.
                    var (hashOk, hash) = VerifySha256(tmpPath, info.Sha256);

                    if (!hashOk)
                    {
                        Logger.Error("SHA256-Fehler! Erwartet: {0} | Tatsaechlich: {1}", info.Sha256, hash);
                        File.Delete(tmpPath);
                        return (false,
                            "SHA256-Prüfung fehlgeschlagen.\n" +
                            "Erwartet:    " + info.Sha256 + "\n" +
                            "Heruntergeladen: " + hash);
                    }

                    Logger.Info("SHA256 OK: {0} – benenne um zu {1}", hash, destPath);
                    File.Move(tmpPath, destPath);
                    return (true, null);
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    // Cancellation is rethrown instead of counted as a failed attempt, so it skips
                    // both the retry and the cleanup below. The client's timeout also throws this
                    // exception without ct being cancelled; it counts as a failed attempt.
                    throw;
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex, "Download Versuch {0} fehlgeschlagen", attempt);
                    // Every retry starts from an empty file, because DownloadFileAsync opens its
                    // target with FileMode.Create.
                    if (File.Exists(tmpPath))
                        File.Delete(tmpPath);

                    // The wait grows linearly as attempt times DownloadBackoffBase, so 2 s after
                    // the first failure and 4 s after the second. The delay ignores ct, so a
                    // cancel during it is only noticed when the next attempt starts.
                    if (attempt < Config.UpdateSettings.DownloadMaxAttempts)
                        await Task.Delay(TimeSpan.FromSeconds(Config.UpdateSettings.DownloadBackoffBase.TotalSeconds * attempt), CancellationToken.None);
                    else
                        return (false, $"Download fehlgeschlagen nach 3 Versuchen: {ex.Message}");
                }
            }

            return (false, "Download fehlgeschlagen.");
        }

        /// <summary>
        /// progress must not be null, because Report is called on every chunk and once at the end.
        /// </summary>
        private async Task DownloadFileAsync(
            string url,
            string destPath,
            IProgress<int> progress,
            CancellationToken ct)
        {
            var req = new HttpRequestMessage(HttpMethod.Get, url);
            using var resp = await Http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, ct);

            resp.EnsureSuccessStatusCode();

            // Without a Content-Length header, total is -1. Every report in the loop is then 0
            // until the final 100.
            var total = resp.Content.Headers.ContentLength ?? -1L;
            Logger.Info("Dateigroesse: {0} bytes", total);

            using var stream = await resp.Content.ReadAsStreamAsync(ct);
            using var fs     = new FileStream(destPath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, useAsync: true);

            var buffer = new byte[81920];
            long read  = 0;
            int  bytesRead;

            while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, ct)) > 0)
            {
                await fs.WriteAsync(buffer, 0, bytesRead, ct);
                read += bytesRead;
                // The product is computed in long, so large files cannot overflow. For example,
                // 250,000 of 1,000,000 bytes reports 25.
                progress.Report(total > 0 ? (int)(read * 100 / total) : 0);
            }

            progress.Report(100); // sicherstellen dass 100% gemeldet wird
        }

        // -------------------------------------------------------
        // SHA256-Verifikation
        // -------------------------------------------------------
        private (bool ok, string hex) VerifySha256(string filePath, string expectedHex)
        {
            try
            {
                using var sha = SHA256.Create();
                using var fs  = File.OpenRead(filePath);
                var hashBytes = sha.ComputeHash(fs);
                // The uppercase, dash-free hex is used only for logs and messages. The match
                // itself compares raw bytes, so the expected hex may be in either case.
                var hash      = BitConverter.ToString(hashBytes).Replace("-", "");
                var expected  = HexToBytes(expectedHex);

                // FixedTimeEquals returns false when the lengths differ, so an expected value that
                // is not 32 bytes never matches.
                return (CryptographicOperations.FixedTimeEquals(hashBytes, expected), hash);
            }
            catch (Exception ex)
            {
                // This catch is reached on a missing file, a null expected value or non-hex
                // characters. The hex part becomes FEHLER, and the caller reports it as the
                // downloaded hash.
                Logger.Error(ex, "VerifySha256 fehlgeschlagen");
                return (false, "FEHLER");
            }
        }

        private bool VerifySignatureStub(string filePath, string signature)
        {
            Logger.Info("Signature verification stub called");
            return true;
        }

        // -------------------------------------------------------
        // 3. Rollback: _backup → zurück auf InstallationPath
        // -------------------------------------------------------
        public async Task<bool> RollbackAsync(string installPath)
        {
            try
            {
                // The folder names are built by appending, so installPath must not end with a
                // separator. For example, C:\App gives C:\App_backup and C:\App_failed.
                var backupPath = installPath + "_backup";
                // Without a backup, nothing is moved and the result is false.
                if (!Directory.Exists(backupPath))
                    return false;

                // The order matters. The old _failed folder goes first because Directory.Move
                // fails when the target exists, and the current folder must be moved away before
                // the backup can take its name.
                var failedPath = installPath + "_failed";

                // altes _failed weg
                if (Directory.Exists(failedPath))
                    Directory.Delete(failedPath, recursive: true);

                // aktuellen (kaputten) Ordner parken
                if (Directory.Exists(installPath))
                    Directory.Move(installPath, failedPath);

                // Backup → Original
                Directory.Move(backupPath, installPath);

                Logger.Info("Rollback completed");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Rollback failed");
                return false;
            }
        }

        // -------------------------------------------------------
        // 4. Health-Check: nach Neustart pruefen ob Prozess laeuft
        // -------------------------------------------------------
        public async Task<bool> PerformHealthCheckAsync(string exeName, TimeSpan wait)
        {
            try
            {
                await Task.Delay(wait);
                // GetProcessesByName expects a name without extension, so App.exe becomes App. Any
                // running process of that name counts, including one that was already running
                // before the update.
                var name = Path.GetFileNameWithoutExtension(exeName);
                var found = System.Diagnostics.Process.GetProcessesByName(name);
                Logger.Info("HealthCheck: {0} Prozess(e) gefunden fuer '{1}'", found.Length, name);
                return found.Length > 0;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "HealthCheck failed");
                return false;
            }
        }

        // -------------------------------------------------------
        // Helpers
        // -------------------------------------------------------
        private static byte[] HexToBytes(string hex)
        {
            // Dashes and spaces are stripped, so AB-CD and AB CD both give the bytes 0xAB, 0xCD.
            // An odd trailing digit is dropped by the integer division, and a non-hex pair throws
            // FormatException.
            hex          = hex.Replace("-", "").Replace(" ", "");
            var bytes    = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }
    }
}
