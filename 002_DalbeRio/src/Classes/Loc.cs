namespace DalbeRio.Classes
{
    // Simple keyed translation lookup.
    // Missing keys in a non-German language fall back to the German entry, then to the key string.
    public static class Loc
    {
        /// <summary>
        /// Always one of "de", "en", "fr" or "es"; any other input falls back to "de".
        /// </summary>
        private static string _lang = "de";

        public static void SetLanguage(string lang) =>
            _lang = lang is "de" or "en" or "fr" or "es" ? lang : "de";

        public static string CurrentLanguage => _lang;

        public static string Get(string key)
        {
            // Lookup order: current language, then German, then the key itself, so a missing entry
            // shows its key instead of throwing.
            if (TryGet(_lang, key, out var value)) return value;
            if (TryGet("de", key, out var fallback)) return fallback;
            return key;
        }

        private static bool TryGet(string lang, string key, out string value)
        {
            // Translations is searched before TranslationsUi, so a key present in both resolves to
            // the Translations entry.
            if (Translations.All.TryGetValue(lang, out var dict) && dict.TryGetValue(key, out value!))
            {
                return true;
            }

            if (TranslationsUi.All.TryGetValue(lang, out var uiDict) && uiDict.TryGetValue(key, out value!))
            {
                return true;
            }

            value = "";
            return false;
        }
    }
}
