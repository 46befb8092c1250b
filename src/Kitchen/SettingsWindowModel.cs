/*
 * Runs the settings window's actions: the social login toggle, the language picker, external links
 * and closing. The presenter calls it, and it reports login changes back through OnChanged under
 * LOGGED_IN_CHANGED. Links come from FlashVars values or AppConstants formats, and the legal pages
 * are built with the active language. The view reads isLoggedIn, userId and isSupportButtonEnable
 * once at start to set up its controls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Engine;
using Engine.Localization;
using Social;
using UnityEngine;
using Xmls;

namespace Kitchen
{
    public class SettingsWindowModel : ISettingsWindowModel
    {
        public const string LOGGED_IN_CHANGED = "loggedInChanged";

        private readonly IUIManager _uiManager;
        private readonly ISocialManager _socialManager;
        private readonly ILanguageSource _languageSource;
        private readonly FlashVars _flashVars;
        private readonly BannersXmlWrapper _bannersXML;

        public Action<string, object, object> OnChanged { get; set; }

        public SettingsWindowModel(IUIManager uiManager, ISocialManager socialManager, ILanguageSource languageSource, FlashVars flashVars, BannersXmlWrapper bannersXML)
        {
            _uiManager = uiManager;
            _socialManager = socialManager;
            _languageSource = languageSource;
            _flashVars = flashVars;
            _bannersXML = bannersXML;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close();
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }

        /// <summary>
        /// Acts as a toggle. A logged-in player is logged out, and false is reported at once.
        /// Otherwise a login starts, and the change is raised only from its callback.
        /// </summary>
        public void connect()
        {
            if (_socialManager.isLoggedIn)
            {
                _socialManager.logout();
                WindowModelHelper.safeCall(OnChanged, LOGGED_IN_CHANGED, null, false);
                return;
            }
            _socialManager.login(result =>
            {
                // This reports the manager's login state after the callback, not the callback's
                // own result, so the buttons follow the state the manager actually holds.
                WindowModelHelper.safeCall(OnChanged, LOGGED_IN_CHANGED, null, _socialManager.isLoggedIn);
            });
        }

        public void chooseLang()
        {
            _uiManager.showWindow(typeof(LangsWindow), -1, null, true);
        }

        public void goCommunity()
        {
            // ToString is called on whatever getVar returns, so this needs the group link var to
            // be set.
            Application.OpenURL(_flashVars.getVar(FlashVars.GROUP_LINK).ToString());
        }

        public void goSupport()
        {
            // The view hides the support button when this var is null (see isSupportButtonEnable),
            // so this runs only when the link exists.
            Application.OpenURL(_flashVars.getVar(FlashVars.REPORT_ERROR_LINKE).ToString());
        }

        public bool isLoggedIn()
        {
            return _socialManager.isLoggedIn;
        }

        public string userId()
        {
            // The "" default means a missing user id shows as empty text rather than failing.
            return _flashVars.getVar(FlashVars.USER_ID, "").ToString();
        }

        public bool isSupportButtonEnable()
        {
            return _flashVars.getVar(FlashVars.REPORT_ERROR_LINKE) != null;
        }

        public List<XmlNode> banners()
        {
            return _bannersXML.getBanners();
        }

        public void redirectByUrl(string bundleId, string schemeId)
        {
            Application.OpenURL(AppConstants.STORE_PREFFIX + bundleId);
        }

        public void showPrivacy()
        {
            // The format string gets the active language, so each language gets its own privacy
            // page; showTerms does the same for terms.
            Application.OpenURL(string.Format(AppConstants.PRIVACY_POLICY_LINK_2, _languageSource.activeLanguage));
        }

        public void showTerms()
        {
            Application.OpenURL(string.Format(AppConstants.TERMS_LINK_2, _languageSource.activeLanguage));
        }
    }
}
