using System;
using Velopack;
using Velopack.Sources;

namespace DalbeRio.Classes.Update {
    /// <summary>
    /// Feed-basierter Updater (Velopack).
    /// </summary>
    public static class AppUpdater {
        public const string FeedUrl = "https://download.updates.example/dalberio/update/";

        /// <summary>
        /// Überschreibt die Feed-URL, z. B. für Tests mit einem lokalen Feed, ohne den Code
        /// ändern zu müssen.
        ///
        ///   LAMA_UPDATE_FEED  = zum Beispiel file:///var/tmp/lama-release-check/feed/
        /// </summary>
        public const string FeedOverrideVariable = "LAMA_UPDATE_FEED";

        /// <summary>
        /// Any channel other than "beta", including null, maps to "release".
        /// </summary>
        public static UpdateManager Create(string? channel = null) {
            var options = new UpdateOptions {
                ExplicitChannel = channel == "beta" ? "beta" : "release",
            };

            // A non-blank value of LAMA_UPDATE_FEED replaces the built-in feed; unset, empty or
            // whitespace values fall back to FeedUrl. Velopack reads a local feed only as a folder
            // path, so a file:// URL is handed over as its local path.
            var feed = Environment.GetEnvironmentVariable(FeedOverrideVariable);
            return new UpdateManager(string.IsNullOrWhiteSpace(feed) ? FeedUrl : feed!.StartsWith("file:") ? new Uri(feed).LocalPath : feed, options);
        }
    }
}
