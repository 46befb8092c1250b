/*
 * Subscribes to the language source in its constructor, so each language change calls load again.
 * Until load first runs the table is empty and every lookup answers its own key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Engine.Localization
{
    /// <summary>
    /// Strings of the active language from "<basePath>lang_<language>.json" (a flat object key -> text);
    /// a missing key answers the key itself. Reloads when the language changes.
    /// </summary>
    public class Localization : ILocalization
    {
        private readonly string _basePath;
        private readonly IResourceManager _resourceManager;
        private readonly ILanguageSource _languageSource;
        private Dictionary<string, string> _strings = new Dictionary<string, string>();

        public Localization(string basePath, IResourceManager resourceManager, ILanguageSource languageSource)
        {
            _basePath = basePath;
            _resourceManager = resourceManager;
            _languageSource = languageSource;
            _languageSource.OnChanged += onLanguageChanged;
        }

        public string this[string key]
        {
            get
            {
                string text;
                // Example: with no "title" entry, this["title"] returns "title".
                return _strings.TryGetValue(key, out text) ? text : key;
            }
        }

        public bool containsString(string key)
        {
            // Unlike the indexer, this tells a real string apart from the key fallback.
            return _strings.ContainsKey(key);
        }

        public void load()
        {
            // Example: base path "i18n/" and language "ru" load "i18n/lang_ru.json".
            string text = _resourceManager.loadText(_basePath + "lang_" + _languageSource.activeLanguage + ".json");
            // The whole table is replaced, so keys of the previous language do not linger.
            _strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
        }

        private void onLanguageChanged(string field, object prevValue, object value)
        {
            load();
        }
    }
}
