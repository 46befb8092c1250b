/*
 * Model for the invite-friends popup. Both exits close the window through the UI manager with a
 * Result whose type tells the caller whether the user accepted or cancelled. Accepting posts an
 * analytics event first.
 */
using System;
using Zenject;
using Engine;
using Models;
using Xmls;
using Social;

namespace Kitchen
{
	public class InviteFriendsPopupModel : IInviteFriendsPopupModel
	{
		#region IInviteFriendsPopupModel

        [Inject]
        private readonly ISocialManager _socManager;

        [Inject]
        private ILog _log;

        /// <summary>
        /// Supplied through the constructor, unlike the injected fields.
        /// </summary>
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged
        {
            get;
            set;
        }
        #endregion

        public InviteFriendsPopupModel( IUIManager uiManager)
		{
            _uiManager = uiManager;
		}

        #region IWindowModel

        public void init()
        {
        }

        #endregion

        #region IInviteFriendsPopupModel

        /// <summary>
        /// A tap-close is reported the same way as a cancel.
        /// </summary>
        public void closeByTap()
        {
            close();
        }

        public void receive()
        {
            analytics.DevToDevController.instance.postEvent("typeFbPost5");
            	_uiManager.closeWindow(this, new Result(Result.RECEIVE));
        }

        public void close()
        {
            _uiManager.closeWindow(this, new Result(Result.CANCEL));
        }



        #endregion

        #region IDestroyable

        public void destroy()
        {
        }

        #endregion

		#region Nested classes
		/// <summary>
		/// Value handed to closeWindow; type holds CANCEL or RECEIVE.
		/// </summary>
		public class Result 
		{
			public const string CANCEL = "RESULT_CANCEL";
			public const string RECEIVE = "RESULT_RECEIVE";

			public readonly string type;

			public Result (string type)
			{
				this.type = type;
			}	
		}
		#endregion
	}
}
