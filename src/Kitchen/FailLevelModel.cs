/*
 * Backs the level-failed window. setLevelData stores the level's start data and result, and each
 * choice closes the window through IUIManager with a Result type string. The exceptions are invite
 * and fbLogin, which go to the social manager and leave the window open.
 */
using System;
using System.Xml;
using Engine;
using kitchenLib;
using Social;

namespace Kitchen
{
	public partial class FailLevelModel : IFailLevelModel
	{
		private readonly IUIManager _uiManager;
		private readonly ISocialManager _socManager;

		public FailLevelModel(IUIManager uiManager, ISocialManager socialManager)
		{
			_uiManager = uiManager;
			_socManager = socialManager;
		}

		public Action<string, object, object> OnChanged { get; set; }

		public StartKitchenData startKitchenData { get; private set; }
		public KitchenResult kitchenResult { get; private set; }
		public int level { get; private set; }
		public string challengeUid { get; private set; }

		/// <summary>
		/// Read from the social manager again on each access.
		/// </summary>
		public bool isFbConnected { get { return _socManager.isLoggedIn; } }

		public void init()
		{
		}

		public void closeByTap()
		{
			close();
		}

		public void setLevelData(StartKitchenData startKitchenData, KitchenResult kitchenRes)
		{
			this.startKitchenData = startKitchenData;
			kitchenResult = kitchenRes;
			// The level number is the started location's id, so startKitchenData must carry a
			// location.
			level = startKitchenData.location.id;
		}

		public void replay()
		{
			_uiManager.closeWindow(this, new Result("RESULT_REPLAY"));
		}

		public void shop()
		{
			_uiManager.closeWindow(this, new Result("RESULT_SHOP"));
		}

		public void invite()
		{
			// The outcome of the invite is ignored.
			_socManager.inviteFriend(delegate(bool b) {});
		}

		public void tryRecipe(XmlNode model)
		{
			_uiManager.closeWindow(this, new Result("RESULT_TRY_RECIPE"));
		}

		public void challengeFriend(string uid)
		{
			// The uid is stored before closing, so the result's receiver can read challengeUid.
			challengeUid = uid;
			_uiManager.closeWindow(this, new Result("RESULT_CHALLANGE"));
		}

		public void close()
		{
			_uiManager.closeWindow(this, new Result("RESULT_CANCEL"));
		}

		public void fbLogin(Action<bool> callback)
		{
			_socManager.login(callback);
		}

		public void destroy()
		{
		}
	}
}
