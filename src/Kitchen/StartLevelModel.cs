/*
 * Backs the window shown before a kitchen level starts. setData copies the level id, map id and
 * the gold for one, two and three stars out of a StartKitchenData, and getBoosters, play, shop and
 * getRewards later read that data, so setData has to run first. The star-gold setters report each
 * change through OnChanged, while the getters for the second and third tiers add the lower tiers.
 * Most user actions end by asking the UI manager to close this window with a Result naming the
 * choice. play first checks energy, and for bonus levels also money and gold, and opens a purchase
 * window instead when one falls short.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using app;

using Engine;

using Models;

using Net;

using Server;

using Social;

using Xmls;

namespace Kitchen
{
    public class StartLevelModel : IStartLevelModel, IWindowModel, IObservable
    {

		public int level { get; private set; }
		public int location { get; private set; }
		public string challengeUid { get; private set; }
		public string goldForStar1 { get; private set; }
		public string goldForStar2 { get; private set; }
		public string goldForStar3 { get; private set; }

		private readonly IUIManager _uiManager;
		private readonly GameXmlWrapper _gameXml;
		private readonly ISocialManager _socManager;
		private readonly IServerFacade _serverFacade;

		/// <summary>
		/// Observers subscribe here; the star-gold setters call it through
		/// WindowModelHelper.safeCall with the field-name constant, the previously stored value and
		/// the newly stored value.
		/// </summary>
		public System.Action<string, object, object> OnChanged { get; set; }

		private StartKitchenData _startKitchenData;
		public StartKitchenData startKitchenData { get { return _startKitchenData; } }

		public StartLevelModel(
				IUIManager uiManager, 
				GameXmlWrapper gameXml, 
				ISocialManager socialManager, 
				IServerFacade serverFacade)
		{
			_uiManager = uiManager;
			_gameXml = gameXml;
			_socManager = socialManager;
			_serverFacade = serverFacade;
		}

		public void init()
		{
		}

		/// <summary>
		/// A tap outside the window is handled exactly like close and yields a CANCEL result.
		/// </summary>
		public void closeByTap()
		{
			close();
		}


		/// <summary>
		/// These constants are passed as the first OnChanged argument so a listener can tell which
		/// star tier changed.
		/// </summary>
		public const string field_levelStarGold0 = "levelStarGold0";
		private int _levelStarGold0;
		public int levelStarGold0 {
			get { return _levelStarGold0; }
			set
			{
				var oldValue = _levelStarGold0;
				_levelStarGold0 = value;
				WindowModelHelper.safeCall(OnChanged, field_levelStarGold0, oldValue, _levelStarGold0);
			}
		}
		public const string field_levelStarGold1 = "levelStarGold1";
		private int _levelStarGold1;
		public int levelStarGold1
		{
			// The getter returns a running total: with 100, 50 and 30 stored for tiers 0, 1 and 2,
			// this reads 150. The setter stores and reports only this tier's own amount.
			get { return _levelStarGold1 + _levelStarGold0; }
			set
			{
				var oldValue = _levelStarGold1;
				_levelStarGold1 = value;
				WindowModelHelper.safeCall(OnChanged, field_levelStarGold1, oldValue, _levelStarGold1);
			}
		}
		public const string field_levelStarGold2 = "levelStarGold2";
		private int _levelStarGold2;
		public int levelStarGold2
		{
			// Sums all three stored tiers, so the example values 100, 50 and 30 read as 180 here.
			get { return _levelStarGold2 + _levelStarGold1 + _levelStarGold0; }
			set
			{
				var oldValue = _levelStarGold2;
				_levelStarGold2 = value;
				WindowModelHelper.safeCall(OnChanged, field_levelStarGold2, oldValue, _levelStarGold2);
			}
		}

		/// <summary>
		/// level takes the location's id and location takes the map's id. Each of the three star
		/// assignments below fires OnChanged once.
		/// </summary>
		public void setData(StartKitchenData startKitchenData)
		{
			_startKitchenData = startKitchenData;

			level = _startKitchenData.location.id;
			location = _startKitchenData.map.id;

			// Star counts 1, 2 and 3 are stored in tiers 0, 1 and 2. The summing getters then turn
			// them into cumulative totals.
			levelStarGold0 = _startKitchenData.location.location.getMoneyAmountByStar(1);
			levelStarGold1 = _startKitchenData.location.location.getMoneyAmountByStar(2);
			levelStarGold2 = _startKitchenData.location.location.getMoneyAmountByStar(3);
		}


		/// <summary>
		/// The social manager's login result is handed to the callback unchanged.
		/// </summary>
		public void fbLogin(Action<bool> callback)
		{
			_socManager.login(callback);
		}
		public bool isFbConnected { get { return _socManager.isLoggedIn; } }


		/// <summary>
		/// Keeps only the cross, bomb and color-bomb boosters from the game XML, plus the portal
		/// when the level is timed. Any other id is dropped, and the result keeps the game XML's
		/// order.
		/// </summary>
		public List<XmlNode> getBoosters()
		{
			var result = new List<XmlNode>();
			var boosters = _gameXml.getAllBoosters();

			// A positive "time" attribute on the location XML is what lets the portal booster
			// through.
			var addPortal = utils.XmlDataAdapter.attrAsInt(_startKitchenData.location.location.xml, "time") > 0;

			for (int i = 0; i < boosters.Count; i++)
			{
				var code = utils.XmlDataAdapter.attrAsInt(boosters[i], "id");
				switch (code)
				{
					case (int)itemsLib.ItemCodes.LEVEL_PORTAL:
						// continue moves on to the next booster, so the portal is skipped for
						// untimed levels.
						if(!addPortal) continue;
						result.Add(boosters[i]);
						break;
					case (int)itemsLib.ItemCodes.LEVEL_CROSS:
					case (int)itemsLib.ItemCodes.LEVEL_BOMB:
					case (int)itemsLib.ItemCodes.LEVEL_COLOR_BOMB:
						result.Add(boosters[i]);
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// The first check that fails opens a purchase window and returns, leaving this window
		/// open. Energy only blocks when unlimitedEnergyTime is zero or less, so running unlimited
		/// energy lets a short balance through.
		/// </summary>
		public void play(XmlNode[] boosters)
		{
			var locationData = _startKitchenData.location.location.xml;
			if (_startKitchenData.location.isBonusLevel)
			{
				var user = app.Game.instance.user;
				if (user.money < utils.XmlDataAdapter.attrAsInt(locationData, "money"))
				{
					// The bank opens only inside the checkOnline callback, with first argument 0
					// for a money shortfall and 1 for a gold shortfall below.
					OnlineChecker.checkOnline(() =>
					{
						BankModel.show(0, _uiManager, -1, _serverFacade);
					});
					return;
				}
				if (user.gold < utils.XmlDataAdapter.attrAsInt(locationData, "gold"))
				{
					OnlineChecker.checkOnline(() =>
					{
						BankModel.show(1, _uiManager, -1, _serverFacade);
					});
					return;
				}
				if (user.energy < utils.XmlDataAdapter.attrAsInt(locationData, "energy")
					&& user.unlimitedEnergyTime <= 0)
				{
					// closeWin is set on the energy window's model right after it is shown.
					var buyEnergy = _uiManager.showWindow(typeof(TBuyEnergy), -1);
					((IBuyEnergyModel)buyEnergy.model).closeWin = true;
					return;
				}
			}else
			if ((app.Game.instance.user.energy < utils.XmlDataAdapter.attrAsInt(locationData, "energy")) 
				&& (app.Game.instance.user.unlimitedEnergyTime <= 0))
			{
				var buyEnergy = _uiManager.showWindow(typeof(TBuyEnergy), -1);
				((IBuyEnergyModel)buyEnergy.model).closeWin = true;
				return;
			}

			// Clears isInit on the map's player zone, then closes with a PLAY result that carries
			// the boosters selected in the view.
			_startKitchenData.map.playerZone.isInit = false;
			_uiManager.closeWindow(this, new Result(Result.PLAY, null, boosters));
		}

		public void shop()
		{
			// The current level is recorded as the user's last played level before the window
			// closes with SHOP.
			app.Game.instance.user.lastPlayedLevelId = level;
			_uiManager.closeWindow(this, new Result(Result.SHOP));
		}

		public void invite()
		{
			// The invite callback ignores its success flag.
			_socManager.inviteFriend(delegate (bool b) {});
		}

		/// <summary>
		/// Payload handed to closeWindow. type is one of the constants below, item is set for
		/// TRY_RECIPE and BUY_PREMIUM, and boosters is filled for PLAY.
		/// </summary>
		public class Result
		{
			public const string CANCEL = "RESULT_CANCEL";
			public const string PLAY = "RESULT_PLAY";
			public const string TRY_RECIPE = "RESULT_TRY_RECIPE";
			public const string BUY_PREMIUM = "RESULT_BUY_PREMIUM";
			public const string CHALLANGE = "RESULT_CHALLANGE";
			public const string SHOP = "RESULT_SHOP";
			public const string INVITE = "RESULT_INVITE";

			public readonly string type;
			public readonly XmlNode item;
			public readonly XmlNode[] premium;
			public readonly XmlNode[] boosters;

			public Result(string type, XmlNode item = null, XmlNode[] boosters = null, XmlNode[] premium = null)
			{
				this.type = type;
				this.item = item;
				this.premium = premium;
				// boosters falls back to an empty array, so readers can iterate it without a null
				// check.
				this.boosters = boosters??new XmlNode[0];
			}
		}

		public void tryRecipe(XmlNode model)
		{
			_uiManager.closeWindow(this, new Result(Result.TRY_RECIPE, model));
		}

		public void buyPremiumFood(XmlNode model)
		{
			_uiManager.closeWindow(this, new Result(Result.BUY_PREMIUM, model));
		}

		public void challengeFriend(string uid)
		{
			// Result carries no uid, so the challenged friend's uid is kept on the model for
			// whoever handles the CHALLANGE result.
			challengeUid = uid;
			_uiManager.closeWindow(this, new Result(Result.CHALLANGE));
		}

		public void close()
		{
			_uiManager.closeWindow(this, new Result(Result.CANCEL));
		}

		public void destroy()
		{
		}
		/// <summary>
		/// stars is zero-based: 0 reads the child element "bonus1" and 2 reads "bonus3". Items come
		/// first, then the bonus's energy, money and gold when positive, and last an energy entry
		/// taken from the location itself.
		/// </summary>
		public List<RewardData> getRewards(int stars)
		{
			var result = new List<RewardData>();

			var locationData = startKitchenData.location.location.xml;

			XmlNode bonus = locationData["bonus" + (stars + 1)];
			if (bonus.HasChildNodes)
			{
				foreach (XmlElement itemNode in bonus.ChildNodes)
				{
					var item = app.Game.instance.user.items.find(utils.XmlDataAdapter.attrAsInt(itemNode, "id"));
					// An item is left out only when the user already holds it, it is technic and
					// its count is positive. An id the user lacks still yields an entry, with a
					// null rewardItem. A missing "count" attribute defaults the amount to 1.
					if (item == null || !item.isTechnic || item.count <= 0)
					{
						result.Add(new RewardData(){ 
							type = RewardData.RewardType.Item, 
							amount = utils.XmlDataAdapter.hasOwnProperty(itemNode, "count") ? utils.XmlDataAdapter.attrAsInt(itemNode, "count") : 1, 
							rewardItem = item });
					}
				}
			}

			var energy = utils.XmlDataAdapter.attrAsInt(bonus, "energy");
			if (energy > 0)
			{
				result.Add(new RewardData(){type = RewardData.RewardType.Energy, amount = energy});
			}
			var money = utils.XmlDataAdapter.attrAsInt(bonus, "money");
			if (money > 0)
			{
				result.Add(new RewardData(){type = RewardData.RewardType.Money, amount = money});
			}
			var gold = utils.XmlDataAdapter.attrAsInt(bonus, "gold");
			if (gold > 0)
			{
				result.Add(new RewardData(){type = RewardData.RewardType.Gold, amount = gold});
			}

			// This entry is always appended. int.Parse throws if the location's "energy" attribute
			// is not an integer string.
			result.Add(new RewardData(){type = RewardData.RewardType.Energy, amount = 
				int.Parse(utils.XmlDataAdapter.attrAsString(startKitchenData.location.location.xml, "energy"))});
			return result;
		}
	}
}
