/*
 * Builds file paths from settings once: three executable paths are joined onto configured folders,
 * and two subfolder paths stay relative. Every property stays null until Initialize has run.
 */
namespace DalbeRio.Classes.Design;

using DalbeRio.Classes;

public static class PathProvider
{
    public static string LauncherFile { get; private set; }
    public static string GameGlassFile { get; private set; }
    public static string VoiceAttackFile { get; private set; }

    /// <summary>Relativer Pfad zu den Steuerungs-Mappings.</summary>
    public static string MappingPath { get; private set; }

    /// <summary>Relativer Pfad zum Ordner der CustomCharacters.</summary>
    public static string CharacterPath { get; private set; }

    public static void Initialize(SettingsRoot settings)
    {
        LauncherFile = Path.Combine(settings.FolderPath.Launcher, "RSI Launcher.exe");
        GameGlassFile = Path.Combine(settings.GameGlass.Gameglass, "GameGlass Hub.exe");
        VoiceAttackFile = Path.Combine(settings.VoiceAttack.Voiceattack, "VoiceAttack.exe");

        // These two paths are not joined with any configured folder. Path.Combine uses the
        // platform separator, giving for example USER\Client\0\Controls\Mappings on Windows.
        MappingPath = Path.Combine("USER", "Client", "0", "Controls", "Mappings");
        CharacterPath = Path.Combine("USER", "Client", "0", "CustomCharacters");
    }
}
