/*
 * Loads the XML settings file and builds a version 1 SettingsRoot from four sections. Two local
 * helpers turn a missing section or element into a default value, but bad boolean text still makes
 * the migration fail.
 */
using System.Xml.Linq;

namespace DalbeRio.Classes {
    /// <summary>
    /// Liest die Einstellungen der XML-Fassung und wandelt sie in das typisierte Schema um.
    ///
    /// Gelesen werden:
    ///   GameSettings/{Language,WriteLog}
    ///   FolderPath/{LiveFolder,PtuFolder,BackupFolder,StarCitizen,Launcher}
    ///   GameGlass/{Gameglass,CheckGameglass,StartGameglassLauncher}
    ///   VoiceAttack/{Voiceattack,CheckVoiceAttack,StartVoiceAttack}
    /// Fehlende Elemente ergeben einen leeren Text bzw. false, die Sprache fällt auf "de" zurück.
    /// </summary>
    public static class XmlSettingsMigrator {
        public static SettingsRoot Migrate(string xmlPath) {
            // A missing file or malformed XML throws here and is not caught, so the caller gets
            // the exception.
            XDocument doc  = XDocument.Load(xmlPath);
            XElement  root = doc.Root;

            XElement gameSettings = root.Element("GameSettings");
            XElement folderPath   = root.Element("FolderPath");
            XElement gameGlass    = root.Element("GameGlass");
            XElement voiceAttack  = root.Element("VoiceAttack");

            // The default applies only when the section or element is missing; an empty element
            // such as <Language/> gives "" rather than "de".
            string ToStr(XElement parent, string name, string def = "") =>
                parent?.Element(name)?.Value ?? def;
            // Parsing is case-insensitive, so "True" gives true and a missing element gives false.
            // Text such as "1" or an empty element throws FormatException and aborts the whole
            // migration.
            bool ToBool(XElement parent, string name) =>
                bool.Parse(parent?.Element(name)?.Value ?? "false");

            return new SettingsRoot {
                Version = 1,
                GameSettings = new GameSettings {
                    Language = ToStr(gameSettings, "Language", "de"),
                    WriteLog = ToBool(gameSettings, "WriteLog"),
                },
                FolderPath = new FolderPath {
                    LiveFolder   = ToStr(folderPath, "LiveFolder"),
                    PtuFolder    = ToStr(folderPath, "PtuFolder"),
                    BackupFolder = ToStr(folderPath, "BackupFolder"),
                    StarCitizen  = ToStr(folderPath, "StarCitizen"),
                    Launcher     = ToStr(folderPath, "Launcher"),
                },
                GameGlass = new GameGlass {
                    Gameglass               = ToStr(gameGlass, "Gameglass"),
                    CheckGameglass          = ToBool(gameGlass, "CheckGameglass"),
                    StartGameglassLauncher  = ToBool(gameGlass, "StartGameglassLauncher"),
                },
                VoiceAttack = new VoiceAttack {
                    Voiceattack       = ToStr(voiceAttack, "Voiceattack"),
                    CheckVoiceAttack  = ToBool(voiceAttack, "CheckVoiceAttack"),
                    StartVoiceAttack  = ToBool(voiceAttack, "StartVoiceAttack"),
                },
            };
        }
    }
}
