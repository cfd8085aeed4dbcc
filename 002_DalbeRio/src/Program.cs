using DalbeRio.Classes;
using DalbeRio.Classes.Design;
using Velopack;

namespace DalbeRio
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            // Velopack must run first: it handles its install and update hooks and may exit here.
            VelopackApp.Build().Run();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Main sets its texts in its constructor, so the saved language is set before it.
            Loc.SetLanguage(SettingsManager.Load().GameSettings.Language);
            Theme.Initialize();
            Application.Run(new Main());
            Theme.Shutdown();
        }
    }
}
