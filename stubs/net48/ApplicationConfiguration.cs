// Stand-in: ApplicationConfiguration.Initialize() erzeugt das .NET-SDK erst ab .NET 6;
// für net48 (Mono) steht hier die kleine Entsprechung.
namespace Updater
{
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
