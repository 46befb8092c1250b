/*
 * Model of the shop's buy window for one device upgrade. setData finds the item by id among the
 * shop items of the map that ShopHelper.checkNeedKitchen gives for the current level, and wraps it
 * as a ShopItem. BuyItem checks gold and money, debits both in the user model and the local
 * server, raises the owned item's upgrade level, saves it, and closes with a Result. Closing
 * without an item yields RESULT_CANCEL, and closing with one yields RESULT_BUY.
 */
using System;
using app;
using Engine;
using Models;
using Server;
using shop;
using utils;
using Xmls;

namespace Kitchen
{
	public partial class BuyInShopModel : IBuyInShopModel
	{
		public class Result
		{
			public readonly string type;
			public readonly MItem item;

			public Result(string type, MItem item = null)
			{
				this.type = type;
				this.item = item;
			}
		}

		private readonly IUIManager _uiManager;
		private readonly IMUser _user;
		private readonly ShopXmlWrapper _shopXml;
		private readonly GameXmlWrapper _gameXml;

		private ShopItem _item;

		public Action<string, object, object> OnChanged { get; set; }

		public BuyInShopModel(IUIManager uiManager, IMUser user, ShopXmlWrapper shopXml, GameXmlWrapper gameXml)
		{
			_uiManager = uiManager;
			_user = user;
			_shopXml = shopXml;
			_gameXml = gameXml;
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

		public void setData(int itemId)
		{
			int mapId = ShopHelper.checkNeedKitchen(_gameXml, _user.currentLevelId);
			_item = ShopItem.create(_shopXml.GetItemsByLocation(mapId).Find(x => x.attrAsInt("id") == itemId), _user);
			OnChanged.safeCall("item", null, _item);
		}

		// pays the next upgrade's gold and money (or opens the bank for what is short) and raises the device a level
		public void BuyItem()
		{
			if (_user.gold < _item.gold || _user.money < _item.money)
			{
				// The flag is true when gold is short, even if money is short too.
				Game.instance.showNoValuteAlert(_user.gold < _item.gold);
				return;
			}
			_user.gold -= _item.gold;
			_user.money -= _item.money;
			LocalServer.instance.user.decGold(_item.gold);
			LocalServer.instance.user.decMoney(_item.money);

			MItem item = _user.items.find(_item.id);
			item.upgrade++;
			// A fresh SItem carries the item's current count and its new upgrade level into the
			// save.
			var serverItems = new SItem();
			serverItems.updateItemQty(_item.id.ToString(), item.count);
			serverItems.getItems()[_item.id.ToString()]["u"] = item.upgrade;
			serverItems.save();
			close(item);
		}

		public void close(MItem boughtItem = null)
		{
			// Callers read the type string to tell a purchase from a cancel; the bought MItem
			// travels with it.
			_uiManager.closeWindow(this, new Result(boughtItem == null ? "RESULT_CANCEL" : "RESULT_BUY", boughtItem));
		}
	}
}
