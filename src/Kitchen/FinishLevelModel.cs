/*
 * Backs the level-finished window. next, shop, close and challengeFriend close it through
 * IUIManager with a Result type, while sharing, inviting and login go to the social manager
 * without closing it. level stays 0 until setLevelData runs, and endLevelCheck uses it.
 */
using System;
using app;
using Engine;
using kitchenLib;
using Social;

namespace Kitchen
{
	public partial class FinishLevelModel : IFinishLevelModel
	{
		private readonly IUIManager _uiManager;
		private readonly ISocialManager _socManager;
		private readonly IRateUSPopup _rateUSPopup = new RateUSPopup();
		/// <summary>
		/// Field-injected by Zenject, unlike the constructor arguments; Share reads the stat URL
		/// from it.
		/// </summary>
		[Zenject.Inject] private readonly FlashVars _flashVars;

		public FinishLevelModel(IUIManager uiManager, ISocialManager socialManager)
		{
			_uiManager = uiManager;
			_socManager = socialManager;
		}

		public Action<string, object, object> OnChanged { get; set; }

		public StartKitchenData startKitchenData { get; private set; }
		public KitchenResult kitchenResult { get; private set; }
		public int level { get; private set; }
		public string challengeUid { get; private set; }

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
			level = startKitchenData.location.id;
		}

		public void next()
		{
			_uiManager.closeWindow(this, new Result("RESULT_NEXT"));
		}

		public void Share()
		{
			// Posts the stat URL with the localized game title; the post's success flag is
			// ignored.
			_socManager.socialNetwork.wallPost(new WallPostData()
			{
				link = _flashVars.getVar(FlashVars.STAT_URL).ToString(),
				linkDescription = Game.instance.getText("GAME_TITLE")
			}, success => { });
		}

		public void close()
		{
			_uiManager.closeWindow(this, new Result("RESULT_CANCEL"));
		}

		public void shop(int afterLocId = -1)
		{
			// afterLocId passes through to the Result and is -1 when the caller names no location.
			_uiManager.closeWindow(this, new Result("RESULT_SHOP", afterLocId));
		}

		public void invite()
		{
			_socManager.inviteFriend(delegate(bool b) {});
		}

		public void endLevelCheck()
		{
			// Passes the next level number, so level 4 gives 5; the callback opens TRateUSWindow
			// whatever flag it receives.
			_rateUSPopup.Show(level + 1, delegate(bool b) { _uiManager.showWindow(typeof(TRateUSWindow), WINDOW_DEPTH.DEFAULT); });
		}

		public void fbLogin(Action<bool> callback)
		{
			_socManager.login(callback);
		}

		public void challengeFriend(string uid)
		{
			challengeUid = uid;
			_uiManager.closeWindow(this, new Result("RESULT_CHALLANGE"));
		}

		public void destroy()
		{
		}
	}
}
