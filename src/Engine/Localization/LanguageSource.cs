/*
 * Reads the language from PlayerPrefs on every get, so the object holds no copy of its own; the
 * setter writes and saves only on a real change and then notifies listeners, such as Localization,
 * which reloads its strings.
 */
using System;
using UnityEngine;

namespace Engine.Localization
{
    /// <summary>
    /// The chosen language ("en", "ru", ...), kept in PlayerPrefs; a change is reported as field "activeLanguage"
    /// </summary>
    public class LanguageSource : ILanguageSource
    {
        public const string field_activeLanguage = "activeLanguage";
        private const string PREFS_KEY = "language";
        private const string DEFAULT_LANGUAGE = "en";

        public Action<string, object, object> OnChanged { get; set; }

        public string activeLanguage
        {
            // Falls back to "en" while nothing has been stored under the key.
            get { return PlayerPrefs.GetString(PREFS_KEY, DEFAULT_LANGUAGE); }
            set
            {
                string prevValue = activeLanguage;

                // Setting the same language returns early: no save and no reload happen.
                if (prevValue == value)
                    return;

                PlayerPrefs.SetString(PREFS_KEY, value);
                PlayerPrefs.Save();

                WindowModelHelper.safeCall(OnChanged, field_activeLanguage, prevValue, value);
            }
        }
    }
}
