namespace Updater
{
    /// <summary>
    /// Statische Konfiguration des Auto-Updaters.
    /// </summary>
    public static class UpdateSettings
    {
        // -------------------------------------------------------
        // URL zur version.json auf dem eigenen Server
        // -------------------------------------------------------
        public static string UpdateInfoUrl
            = "https://downloads.example/dalberio/update/version.json";

        /// <summary>
        /// Read as a separate release feed from UpdateInfoUrl; both are fixed URLs that only change
        /// when these fields are reassigned.
        /// </summary>
        public static string BetaUpdateInfoUrl
            = "https://downloads.example/dalberio/update/version-beta.json";

        // -------------------------------------------------------

        /// <summary>
        /// Wo die Installer-EXE temporaer gespeichert wird.
        /// </summary>
        public static string TempDownloadPath
            = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DalbeRio-update.exe");

        /// <summary>
        /// Inno-Setup-Argumente: stille Neuinstallation.
        /// </summary>
        public static string InstallerArguments
            = "/VERYSILENT /SUPPRESSMSGBOXES";

        /// <summary>
        /// Installationsordner des DalbeRio.
        /// </summary>
        public static string InstallationPath
            = @"C:\Program Files\DalbeRio";

        /// <summary>
        /// Name der Launcher-EXE (wird für Rollback & Prozess-Check benötigt).
        /// </summary>
        public static string ExecutableName
            = @"DalbeRio.exe";
    }
}
