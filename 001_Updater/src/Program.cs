/*
 * Reads the command line and the UPDATER_URL environment variable to pick the update-info URL,
 * then runs MainForm.
 */
namespace Updater
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            ApplicationConfiguration.Initialize();

            // --auto counts only as a whole argument.
            bool autoStart = args.Contains("--auto");

            // Read optional `--channel=beta|stable` argument and set update URL in settings
            var channelArg = args.FirstOrDefault(a => a.StartsWith("--channel="));
            // "--channel=BETA" is lower-cased, so it selects the beta URL too.
            var channel = channelArg?.Split('=')[1].ToLower() ?? "release";
            if (channel == "beta")
                UpdateSettings.UpdateInfoUrl = UpdateSettings.BetaUpdateInfoUrl;
            var envUrl = Environment.GetEnvironmentVariable("UPDATER_URL");
            // Applied after the channel choice, so a non-blank UPDATER_URL overrides it.
            if (!string.IsNullOrWhiteSpace(envUrl)) UpdateSettings.UpdateInfoUrl = envUrl;

            Application.Run(new MainForm(autoStart));
        }
    }
}
