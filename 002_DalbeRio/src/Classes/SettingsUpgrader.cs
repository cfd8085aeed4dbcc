namespace DalbeRio.Classes
{
    public static class SettingsUpgrader
    {
        /// <summary>
        /// Raise this together with adding a new UpgradeToVn step; SettingsManager upgrades every
        /// file below it.
        /// </summary>
        public const int CurrentVersion = 4;

        /// <summary>
        /// Steps run in version order and each sets Version, so a version 1 file passes through V2,
        /// V3 and V4 in turn.
        /// </summary>
        public static SettingsRoot Upgrade(SettingsRoot settings)
        {
            if (settings.Version < 1) settings = UpgradeToV1(settings);
            if (settings.Version < 2) settings = UpgradeToV2(settings);
            if (settings.Version < 3) settings = UpgradeToV3(settings);
            if (settings.Version < 4) settings = UpgradeToV4(settings);
            return settings;
        }

        private static SettingsRoot UpgradeToV1(SettingsRoot s)
        {
            // Version 1 – initial schema
            s.Version = 1;
            return s;
        }

        private static SettingsRoot UpgradeToV2(SettingsRoot s)
        {
            // Version 2 – add Language to GameSettings
            if (s.GameSettings.Language == null)
            {
                s.GameSettings.Language = "de";
            }
            s.Version = 2;
            return s;
        }

        private static SettingsRoot UpgradeToV4(SettingsRoot s)
        {
            // Version 4 – introduce CheckGameglass / CheckVoiceAttack as independent
            // "show this module at all" flags, split from Start*Launcher ("start the launcher").
            // Settings written by an older build have no Check* flag; detect a previously enabled
            // module from its old Start* flag or its configured path.
            if (s.GameGlass.StartGameglassLauncher || !string.IsNullOrWhiteSpace(s.GameGlass.Gameglass))
            {
                // Only switches modules on; an existing true flag is never cleared.
                s.GameGlass.CheckGameglass = true;
            }
            if (s.VoiceAttack.StartVoiceAttack || !string.IsNullOrWhiteSpace(s.VoiceAttack.Voiceattack))
            {
                s.VoiceAttack.CheckVoiceAttack = true;
            }

            // Setting the version stops this inference from running again and overriding a later
            // user choice.
            s.Version = 4;
            return s;
        }

        private static SettingsRoot UpgradeToV3(SettingsRoot s)
        {
            // Version 3 – ensure new flag exists for GameGlass
            if (!s.GameGlass.StartGameglassLauncher)
            {
                // no data loss, just defaults to false
                s.GameGlass.StartGameglassLauncher = false;
            }
            // The branch above changes no data; this step only moves the version forward.
            s.Version = 3;
            return s;
        }
    }
}
