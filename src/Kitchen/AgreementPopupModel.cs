/*
 * Model of the agreement popup: close goes through the UI manager, and the privacy and terms
 * actions open external pages in the browser.
 */
using Engine;
using Engine.Localization;
using System;
using UnityEngine;

namespace Kitchen
{
    public class AgreementPopupModel : IAgreementPopupModel
    {
        private readonly IUIManager _uiManager;
        private readonly ILanguageSource _languageSource;

        public Action<string, object, object> OnChanged { get; set; }

        public AgreementPopupModel(IUIManager uiManager, ILanguageSource languageSource)
        {
            _uiManager = uiManager;
            _languageSource = languageSource;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        /// <summary>
        /// Left empty, so a tap outside the popup does not call close.
        /// </summary>
        public void closeByTap()
        {
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }

        public void showPrivacy()
        {
            // The active language is formatted into the link constant, so the page opened depends
            // on the current language.
            Application.OpenURL(string.Format(AppConstants.PRIVACY_POLICY_LINK_2, _languageSource.activeLanguage));
        }

        public void showTerms()
        {
            Application.OpenURL(string.Format(AppConstants.TERMS_LINK_2, _languageSource.activeLanguage));
        }
    }
}
