/*
 * Start-screen model over the social manager. LogIn reports success as USER_LOGIN_CHANGED with
 * true, and it logs a failure and reports it as TOGGLE_BUTTONS_INTERACTIBILITY with true. LogOut
 * reports USER_LOGIN_CHANGED with false. Each report goes through OnChanged, so a presenter has to
 * set it before these calls reach anyone.
 */
using Engine;

using Models;

using Social;

using System;

namespace Kitchen
{
    public class StartScreenModel : IStartScreenModel, IWindowModel, IObservable
    {
		public string error { get; private set; }

		private readonly IUIManager _uiManager;
		private readonly ISocialManager _socialManager;
		private readonly ILog _log;

		public Action<string, object, object> OnChanged { get; set; }

		public StartScreenModel(
				IUIManager uiManager, 
				ISocialManager socialManager, 
				ILog log)
		{
			_uiManager = uiManager;
			_socialManager = socialManager;
			_log = log;
		}

		public void closeByTap()
		{
		}

        

		public bool IsLoggedIn()
        {
		    return _socialManager.isLoggedIn;
        }

        public void LogIn()
        {
            _socialManager.login(
                delegate (bool result)
                {
                    if (result)
                    {
                        ModelUpdated(StartScreenAction.USER_LOGIN_CHANGED, true);
                    }
                    else
                    {
                        _log.logError(" -- Cannot log in ! --");
                        ModelUpdated(StartScreenAction.TOGGLE_BUTTONS_INTERACTIBILITY, true);
                    }

                });

        }

        /// <summary>
        /// Hands this model to the game's showStartWindowClosed.
        /// </summary>
        public void startGame()
        {
            app.Game.instance.showStartWindowClosed(this);
        }

        /// <summary>
        /// The change is reported right after logout without waiting for any result.
        /// </summary>
        public void LogOut()
        {
            _socialManager.logout();
            ModelUpdated(StartScreenAction.USER_LOGIN_CHANGED, false);
        }

        /// <summary>
        /// The payload goes in the second OnChanged argument and the third is always null. The
        /// presenter unboxes it as bool, so both actions must pass a bool.
        /// </summary>
        private void ModelUpdated(string action, object data = null)
        {
            WindowModelHelper.safeCall(OnChanged, action, data, null);
        }

        
        public void init()
        {
        }

        public void destroy()
        {
        }

        /// <summary>
        /// Closes with a null result.
        /// </summary>
        public void close()
        {
            _uiManager.closeWindow(this, null);
        }
    }
}
