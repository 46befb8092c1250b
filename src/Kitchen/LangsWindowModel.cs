/*
 * Model for the language selection window. It lists language nodes from the langs XML wrapper,
 * looks up a localized title for each language, and switches the active language on the language
 * source. A language id is cut at its first underscore, so only the prefix is used in the title
 * key and stored as the active language. Changing the language also closes the window through the
 * UI manager.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Zenject;
using Engine;
using Engine.Localization;
using Xmls;

namespace Kitchen
{
    public class LangsWindowModel : ILangsWindowModel
    {
        [Inject]
        private ILog _log;
        [Inject]
        private readonly ILanguageSource _languageSource;
        private readonly ILocalization _localization;
        private readonly IUIManager _uiManager;
        private readonly LangsXmlWrapper _langsXML;

        public Action<string, object, object> OnChanged { get; set; }

        public LangsWindowModel(IUIManager uiManager, LangsXmlWrapper langsXML, ILanguageSource languageSource, ILocalization localization)
        {
            _uiManager = uiManager;
            _langsXML = langsXML;
            _languageSource = languageSource;
            _localization = localization;
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        public void destroy()
        {
            
        }

        public void init()
        {
        }

        public void closeByTap()
        {
            close();
        }

        public List<XmlNode> langs()
        {
           return _langsXML.getLangs();
        }

        public string getTitle(string lang)
        {
            // Example: "en_US" splits to "en", which is upper-cased to "EN", giving the key
            // "LANG_EN". An id with no underscore is used whole.
            return _localization["LANG_"+ lang.Split(new[] { '_' })[0].ToUpper()];          
        }

        public void changeLang(string langId)
        {
            _log.log("Lang changed to :: " + langId.Split(new[] { '_' })[0]);
            // Only the prefix is stored. "ru_RU" becomes "ru", which is the value the two flags
            // below compare against.
            _languageSource.activeLanguage = langId.Split(new[] { '_' })[0];           

            _uiManager.closeWindow(this, true);
        }

        /// <summary>
        /// True only on an exact match with "ru". For example, it is true after
        /// changeLang("ru_RU").
        /// </summary>
        public bool IsRuLangEnabled { get { return _languageSource.activeLanguage == "ru"; } }

        public bool IsEnLangEnabled { get { return _languageSource.activeLanguage == "en"; } }
    }
}
