/*
 * Handles the continue popup once a level stops. setData pauses both the kitchen and the game,
 * then Confirm either buys more time or ends the level, and close ends it as a loss. Buying
 * subtracts price from the local server user and from the game user, counts one more addTime,
 * restarts the time counter with EXTRA_SECONDS, unpauses and closes. With too little money Confirm
 * sends the player to the bank through an online check and returns, leaving the popup open and the
 * game paused.
 */
using System;
using app;
using Engine;
using kitchenLib;
using Net;
using Server;
using utils;
using Xmls;
using Zenject;

namespace Kitchen
{
	// The popup shown when a level runs out of time with guests left (one paid extra half-minute) or runs out of guests.
	public class TContinuationModel : ITContinuationModel
	{
		public const int EXTRA_SECONDS = 30;

		[Inject] private readonly IUIManager _uiManager;
		[Inject] private readonly IServerFacade _serverFacade;
		[Inject] private readonly GameXmlWrapper _gameXML;

		public Action<string, object, object> OnChanged { get; set; }

		public bool timeEndedState { get; private set; }

		public int price
		{
			// Read from the locations node's continuePrice attribute on each access, not cached.
			get { return _gameXML["locations"].attrAsInt("continuePrice"); }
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

		public void setData(bool timeEndedState)
		{
			TKitchen.instance.paused = Game.instance.paused = true;
			this.timeEndedState = timeEndedState;
		}

		public void Confirm()
		{
			// When guests ran out there is nothing to buy, so OK acts as close and the level is
			// lost.
			if (!timeEndedState)
			{
				close();
				return;
			}
			if (Game.instance.user.money < price)
			{
				OnlineChecker.checkOnline(() => BankModel.show(0, _uiManager, -1, _serverFacade), true);
				return;
			}
			LocalServer.instance.user.decMoney(price);
			Game.instance.user.money -= price;

			TKitchen kitchen = TKitchen.instance;
			kitchen.addTime++;
			TTimeCounter.win.timeLeft = 0;
			TTimeCounter.win.time = EXTRA_SECONDS;
			TTimeCounter.win.finished = false;
			TTimeCounter.win.start();
			kitchen.paused = Game.instance.paused = false;
			_uiManager.closeWindow(this);
		}

		public void close()
		{
			TKitchen kitchen = TKitchen.instance;
			kitchen.paused = Game.instance.paused = false;
			kitchen.locationFailed();
			kitchen.KitchenView.kitchenFinished(new KitchenResult
			{
				type = KitchenResult.LOSE,
				loc = kitchen.loc,
				gold = TKitchen.progress.coins,
				stars = kitchen.loc.getStars(),
				oldStarsCount = kitchen._oldCountGold
			});
			_uiManager.closeWindow(this);
		}
	}
}
