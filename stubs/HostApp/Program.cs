// Stand-in für die externen Windows-Programme, die das Projekt startet: RSI Launcher, StarCitizen,
// GameGlass Hub, VoiceAttack, die Installer (DalbeRio-Setup von Inno mit /VERYSILENT, GameGlass-Setup
// von NSIS mit /S /D=<dir>, VoiceAttack-Setup von Inno mit /SILENT /DIR="<dir>") und Velopacks Updater.
// Wird unter dem Namen kopiert, den ein Lauf braucht (z.B. "RSI Launcher.exe").
// Ohne Argumente: kleines Fenster mit dem eigenen Dateinamen als Titel, bis es geschlossen wird.
// Mit Zielordner (/D= oder /DIR=): kopiert sich dorthin unter dem Namen aus HOSTAPP_INSTALLS, Exit-Code 0.
// Andere Argumente: Exit-Code 0.

// Die eigene Datei: das laufende Programm, unter Mono ohne Bündel (mkbundle) die Assembly.
var module = System.Diagnostics.Process.GetCurrentProcess().MainModule!.FileName;
var self = Path.GetFileName(module).StartsWith("mono") ? System.Reflection.Assembly.GetEntryAssembly()!.Location : module;
if (args.Length == 0)
{
    Application.Run(new Form { Text = Path.GetFileNameWithoutExtension(self), Size = new Size(320, 120) });
    return 0;
}
var i = Array.FindIndex(args, a => a.StartsWith("/D=") || a.StartsWith("/DIR="));
if (i >= 0)
{
    // NSIS erwartet /D= als letztes Argument, auch mit Leerzeichen im Pfad und ohne Anführungszeichen.
    var dir = string.Join(" ", args.Skip(i));
    dir = dir.Substring(dir.IndexOf('=') + 1).Trim('"');
    Directory.CreateDirectory(dir);
    File.Copy(self, Path.Combine(dir, Environment.GetEnvironmentVariable("HOSTAPP_INSTALLS")), true);
}
return 0;
