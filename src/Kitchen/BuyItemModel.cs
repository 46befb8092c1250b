/*
 * Holds the item given to setData and closes its window through IUIManager. The Result's type
 * string tells the caller what was chosen, and both buy paths share one affordability check.
 */
using System;
using app;
using Engine;
using itemsLib;
using Zenject;

namespace Kitchen
{
	// Offers the item a level or a booster slot lacks: buy it (if the player has the coins or bucks), ask friends, or cancel.
	public partial class BuyItemModel : IBuyItemModel
	{
		[Inject] private readonly IUIManager _uiManager;

		public Action<string, object, object> OnChanged { get; set; }

		public ItemData item { get; private set; }
		public bool buyInLevel { get; private set; }
		public bool premium { get; private set; }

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

		public void setData(ItemData nowNeedItemDev, bool buyInLevel = false, bool premium = false)
		{
			item = nowNeedItemDev;
			this.buyInLevel = buyInLevel;
			this.premium = premium;
		}

		public void buy()
		{
			pay("BUY");
		}

		public void buyPremium()
		{
			pay("BUY_PREMIUM");
		}

		private void pay(string type)
		{
			// A positive money price is checked against the user's money, otherwise the gold price
			// against gold: a price of 50 with 40 money gives NOT_ENOUGH_MONEY.
			bool enough = item.money > 0 ? Game.instance.user.money >= item.money : Game.instance.user.gold >= item.gold;
			_uiManager.closeWindow(this, new Result(enough ? type : "NOT_ENOUGH_MONEY"));
		}

		public void ask()
		{
			_uiManager.closeWindow(this, new Result("ASK"));
		}

		public void close()
		{
			_uiManager.closeWindow(this, new Result("RESULT_CANCEL"));
		}
	}
}
