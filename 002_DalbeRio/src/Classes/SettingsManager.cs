/*
 * Loads and saves the settings as JSON under roaming application data, with a one-time migration
 * from an XML file under Documents. Load uses the first source it finds: the JSON file through
 * LoadJson, which upgrades older schema versions and writes them back; otherwise the XML file
 * through XmlSettingsMigrator, saved as JSON; otherwise new defaults, also saved. Every load
 * failure is logged and yields a fresh SettingsRoot instead of throwing. Save logs and swallows
 * its errors, so callers never learn that a write failed.
 */
using System.Text.Json;
using NLog;

namespace DalbeRio.Classes
{
    public static class SettingsManager
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Save writes only to this path.
        /// </summary>
        private static readonly string JsonPath = Path.Combine(
          Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
          "Velmerex", "DalbeRio", "settings.json");

        /// <summary>
        /// Read only while the JSON file is absent; once a migration is saved, this file is no
        /// longer consulted.
        /// </summary>
        private static readonly string XmlPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "Velmerex", "Star Citizen Assistant", "settings.xml");

        /// <summary>
        /// Loads the settings. Prefers JSON; falls back to XML migration or defaults if missing.
        /// </summary>
        public static SettingsRoot Load()
        {
            try
            {
                log.Info("SettingsManager.Load() started.");

                if (File.Exists(JsonPath))
                {
                    log.Info("JSON settings found at: " + JsonPath);
                    // A JSON file that exists wins even when it is unreadable: LoadJson then
                    // returns defaults without saving, and the XML file is not tried.
                    return LoadJson();
                }

                if (File.Exists(XmlPath))
                {
                    log.Warn("JSON missing, but XML found. Running migration: " + XmlPath);
                    var migrated = XmlSettingsMigrator.Migrate(XmlPath);
                    // If this save fails, the migrated settings are still returned, and the
                    // migration runs again on the next load.
                    Save(migrated);
                    log.Info("Migration successful. JSON saved.");
                    return migrated;
                }

                log.Warn("No settings found. Creating defaults.");
                // A new SettingsRoot already carries CurrentVersion, so defaults never pass
                // through the upgrader.
                var defaults = new SettingsRoot();
                Save(defaults);
                return defaults;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error loading settings.");
                // Catches failures such as the migrator throwing on a malformed XML file.
                return new SettingsRoot();
            }
        }

        private static SettingsRoot LoadJson()
        {
            try
            {
                log.Info("Loading JSON settings.");
                string json = File.ReadAllText(JsonPath);
                var settings = JsonSerializer.Deserialize<SettingsRoot>(json);

                if (settings == null)
                {
                    log.Error("JSON could not be deserialized. Using defaults.");
                    return new SettingsRoot();
                }

                // A file with Version 2 runs the V3 and V4 steps, ends at 4 and is saved, so the
                // next load skips this. A file without a Version property keeps the initializer
                // value, CurrentVersion, and is not upgraded.
                if (settings.Version < SettingsUpgrader.CurrentVersion)
                {
                    log.Info("Upgrading settings from version {0} to {1}.", settings.Version, SettingsUpgrader.CurrentVersion);
                    settings = SettingsUpgrader.Upgrade(settings);
                    Save(settings);
                }

                log.Info("JSON loaded successfully.");
                return settings;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error reading or deserializing JSON settings.");
                return new SettingsRoot();
            }
        }

        /// <summary>
        /// Saves the settings to the JSON file.
        /// </summary>
        public static void Save(SettingsRoot settings)
        {
            try
            {
                // CreateDirectory creates every missing folder level and does nothing when the
                // folder already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(JsonPath)!);

                var json = JsonSerializer.Serialize(settings, new JsonSerializerOptions { WriteIndented = true });

                // Replaces the entire file; a failure here is caught and only logged.
                File.WriteAllText(JsonPath, json);
                log.Info("Settings saved at: " + JsonPath);
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error saving settings.");
            }
        }
    }
}
