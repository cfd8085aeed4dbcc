using System.IO;
using System.Linq;

namespace DalbeRio.Classes.Utils {

    /// <summary>
    /// Vergleich von Spielordner und Sicherung: nicht gefunden, gefunden, gesichert.
    /// </summary>
    public enum GameDataStatus {
        NotFound,
        Found,
        Saved,
    }

    public class GameDataCheckResult {
        public GameDataStatus LiveKeymap    { get; set; }
        public GameDataStatus PtuKeymap     { get; set; }
        public GameDataStatus LiveCharacter { get; set; }
        public GameDataStatus PtuCharacter  { get; set; }
    }

    /// <summary>
    /// Keymaps (layout_*.xml) und Charaktere (*.chf) prüfen, sichern, wiederherstellen und den
    /// USER-Ordner des Spiels zurücksetzen.
    /// </summary>
    public static class GameDataUtils {
        private const string KeymapPattern    = "layout_*.xml";
        private const string CharacterPattern = "*.chf";

        public static GameDataCheckResult CheckAll(
            string liveKeymapPath, string liveKeymapBackup,
            string ptuKeymapPath,  string ptuKeymapBackup,
            string liveCharPath,   string liveCharBackup,
            string ptuCharPath,    string ptuCharBackup) {
            return new GameDataCheckResult {
                LiveKeymap    = Check(liveKeymapPath, liveKeymapBackup, KeymapPattern),
                PtuKeymap     = Check(ptuKeymapPath,  ptuKeymapBackup,  KeymapPattern),
                LiveCharacter = Check(liveCharPath,   liveCharBackup,   CharacterPattern),
                PtuCharacter  = Check(ptuCharPath,    ptuCharBackup,    CharacterPattern),
            };
        }

        /// <summary>
        /// Saved only when the backup holds exactly the game's matching files with the same content;
        /// any difference, or no backup at all, counts as Found.
        /// </summary>
        private static GameDataStatus Check(string gameFolder, string backupFolder, string pattern) {
            var gameFiles = Directory.Exists(gameFolder) ? Directory.GetFiles(gameFolder, pattern) : [];
            if (gameFiles.Length == 0)
                return GameDataStatus.NotFound;

            var backupFiles = Directory.Exists(backupFolder) ? Directory.GetFiles(backupFolder, pattern) : [];
            bool identical = backupFiles.Length == gameFiles.Length && gameFiles.All(file => {
                string copy = Path.Combine(backupFolder, Path.GetFileName(file));
                return File.Exists(copy) && File.ReadAllBytes(copy).SequenceEqual(File.ReadAllBytes(file));
            });
            return identical ? GameDataStatus.Saved : GameDataStatus.Found;
        }

        /// <summary>
        /// Copies the matching files into the target folder, creating it and overwriting; a missing
        /// source folder throws before anything is created.
        /// </summary>
        public static void CopyFolderFiles(string source, string target, string pattern) {
            var files = Directory.GetFiles(source, pattern);
            Directory.CreateDirectory(target);
            foreach (var file in files)
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
        }

        public static void RestoreFolderFiles(string backup, string target, string pattern) =>
            CopyFolderFiles(backup, target, pattern);

        /// <summary>
        /// Sichert Mapping- und Charakterordner nach tempFolder, löscht den USER-Ordner des Spiels
        /// (erstes Segment von mappingPath), legt beide Ordner aus der Kopie neu an und entfernt
        /// die Kopie.
        /// </summary>
        public static void ResetUserFolder(string gameFolder, string mappingPath, string characterPath, string tempFolder) {
            if (!Directory.Exists(gameFolder))
                throw new DirectoryNotFoundException("Game folder not found: " + gameFolder);

            string[] keep = [mappingPath, characterPath];
            foreach (var relative in keep)
                CopyDirectory(Path.Combine(gameFolder, relative), Path.Combine(tempFolder, relative));

            string userFolder = Path.Combine(gameFolder, mappingPath.Split('\\', '/')[0]);
            if (Directory.Exists(userFolder))
                Directory.Delete(userFolder, true);

            foreach (var relative in keep)
                CopyDirectory(Path.Combine(tempFolder, relative), Path.Combine(gameFolder, relative));
            Directory.Delete(tempFolder, true);
        }

        /// <summary>Always creates the target; a missing source leaves it empty.</summary>
        private static void CopyDirectory(string source, string target) {
            Directory.CreateDirectory(target);
            if (!Directory.Exists(source))
                return;
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories)) {
                string dest = Path.Combine(target, file.Substring(source.Length).TrimStart(Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(dest)!);
                File.Copy(file, dest, true);
            }
        }
    }
}
