/*
 * Keeps a tag place string and classifies inventory items by the Id of their xml node. The other
 * statistics methods have empty bodies, so calling them has no effect.
 */
using Engine;

namespace stat
{
	public class StatisticsManagerBriviRio
	{
		string _addTagPlace;
		public StatisticsManagerBriviRio(ILog log)
		{
			_log = log;
		}

		public string getGameGUID()
		{
			return "0123";
		}
		readonly ILog _log;

		public void createGameGUID() {}

		public string addTagPlace
		{
			get { return _addTagPlace; }
			set { _addTagPlace = value; }
		}

		public class BuyStat
		{
			public string currency;
			public string type;
			public int amount;
			public string subtype;
		}

		public void addBuyingStatistics(BuyStat amount, BuyStat[] received, bool readMoney = false) { }

		public void addLevelStartStatistics() { }
		
		public void addExpendedItem(BuyStat expendedEnergy) { }

		public string checkItemSubtype(int itemId)
		{
			// Looks the item up among the current user's items. An "item" node becomes "technic"
			// or "booster" depending on isTechnic, "prod" becomes "ingredients", and any other Id
			// returns null.
			var mItem = app.Game.instance.user.items.find(itemId);
			string itemNodeName = mItem.xml.Id.ToString();
			switch (itemNodeName)
			{
				case "item":
					if (mItem.isTechnic) return "technic";

					return "booster";
				case "prod":
					return "ingredients";
				default:
					return null;
			}
		}
	}
}
