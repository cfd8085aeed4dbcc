using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DalbeRio.Classes.Update {
    /// <summary>
    /// Erkennt eine parallel installierte Inno-Setup-Fassung (AppId
    /// {C6475495-E5EC-4856-BF47-B7DEC58129D2}) und bietet deren Deinstallation an.
    /// </summary>
    public static class LegacyInstallCleanup {
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Inno Setup registers its uninstaller under the AppId with the suffix "_is1".
        /// </summary>
        private const string UninstallKey =
            @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{C6475495-E5EC-4856-BF47-B7DEC58129D2}_is1";

        /// <summary>
        /// Pfad des UninstallString der alten Inno-Setup-Installation, sonst null.
        /// Geprüft wird in HKLM (für alle Nutzer) und HKCU (pro Nutzer).
        /// </summary>
        public static string? FindUninstaller() {
            // All four hive/view pairs are tried in order, HKLM before HKCU and 64-bit before
            // 32-bit views, and the first uninstaller that exists on disk wins.
            foreach (RegistryHive hive in new[] { RegistryHive.LocalMachine, RegistryHive.CurrentUser }) {
                foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 }) {
                    try {
                        using var baseKey = RegistryKey.OpenBaseKey(hive, view);
                        using var key     = baseKey.OpenSubKey(UninstallKey);
                        // A missing key or value, or a value that is not a string, yields null and
                        // moves on to the next combination.
                        var uninstall     = key?.GetValue("UninstallString") as string;
                        if (string.IsNullOrWhiteSpace(uninstall)) continue;

                        // The stored value may be wrapped in quotes; they are removed so
                        // File.Exists sees a bare path. A value that also carries arguments after
                        // the path fails File.Exists and is skipped.
                        var exe = uninstall.Trim().Trim('"');
                        if (File.Exists(exe)) return exe;
                    } catch (Exception ex) {
                        log.Debug(ex, "Registry lookup for legacy install failed ({0}/{1})", hive, view);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fragt nach, ob die alte Fassung deinstalliert werden soll. Ohne Zustimmung ändert
        /// sich nichts. Deinstalliert wird über den mitgelieferten Inno-Setup-Uninstaller
        /// (/SILENT /NORESTART).
        /// </summary>
        public static void OfferUninstall(IWin32Window owner) {
            // Does nothing and shows no dialog when no legacy uninstaller is found.
            var uninstaller = FindUninstaller();
            if (uninstaller == null) return;

            log.Info("Legacy Inno installation found: {0}", uninstaller);

            var answer = MessageBox.Show(
                owner,
                Loc.Get("Legacy.Body"),
                Loc.Get("Legacy.Title"),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (answer != DialogResult.Yes) return;

            try {
                // Started without waiting for it to finish. UseShellExecute lets Windows raise the
                // elevation prompt the uninstaller may need; a declined prompt or a failed start
                // ends up in the catch and is only logged.
                Process.Start(new ProcessStartInfo(uninstaller, "/SILENT /NORESTART") {
                    UseShellExecute = true,
                });
            } catch (Exception ex) {
                log.Warn(ex, "Legacy uninstaller could not be started.");
            }
        }
    }
}
