namespace DalbeRio.Classes
{
    // Root model for DalbeRio settings stored as JSON
    public class SettingsRoot
    {
        /// <summary>
        /// Schema version read by SettingsUpgrader; new objects start at the current version, so
        /// defaults saved with later user choices are not upgraded again. XmlSettingsMigrator sets
        /// 1, so migrated settings pass through every upgrade step.
        /// </summary>
        public int Version { get; set; } = SettingsUpgrader.CurrentVersion;
        public GameSettings GameSettings { get; set; } = new();
        public FolderPath FolderPath { get; set; } = new();
        public GameGlass GameGlass { get; set; } = new();
        public VoiceAttack VoiceAttack { get; set; } = new();
    }

    // General GUI and game settings
    public class GameSettings
    {
        /// <summary>
        /// Expected to be one of the languages Loc accepts; Loc maps any other value to "de".
        /// </summary>
        public string Language { get; set; } = "de";
        public bool WriteLog { get; set; } = true;
        public bool HintsEnabled { get; set; } = true;
        public string UpdateChannel { get; set; } = "release";
    }

    // Folder paths for games and tools
    public class FolderPath
    {
        /// <summary>
        /// Empty string means not configured; defaults are never null so callers can test with
        /// IsNullOrWhiteSpace.
        /// </summary>
        public string LiveFolder { get; set; } = "";
        public string PtuFolder { get; set; } = "";
        public string BackupFolder { get; set; } = "";
        public string StarCitizen { get; set; } = "";
        public string Launcher { get; set; } = "";
    }

    // GameGlass module settings
    public class GameGlass
    {
        /// <summary>
        /// Whether the GameGlass module is shown at all, separate from starting its launcher.
        /// </summary>
        public bool CheckGameglass { get; set; } = false;
        public bool StartGameglassLauncher { get; set; } = false;
        public string Gameglass { get; set; } = "";
    }

    // VoiceAttack module settings
    public class VoiceAttack
    {
        /// <summary>
        /// Whether the VoiceAttack module is shown at all, separate from starting it.
        /// </summary>
        public bool CheckVoiceAttack { get; set; } = false;
        public bool StartVoiceAttack { get; set; } = false;
        public string Voiceattack { get; set; } = "";
    }
}
