/*
 * Reads shop.xml and, together with the player's owned items from Game, tells whether a map has
 * upgrades left and whether one of them is affordable.
 */
using System.Collections.Generic;
using System.Xml;
using Engine.Cache;
using utils;

namespace Xmls
{
	/// <summary>
	/// shop.xml: per map a location of items; each item's upgrade children are its upgrade levels 1..n with their prices.
	/// </summary>
	public class ShopXmlWrapper : XmlWrapper
	{
		public ShopXmlWrapper(IFileCache fileCache) : base(fileCache, "shop.xml")
		{
		}

		public void Load()
		{
			read();
		}

		public void Reset()
		{
			read();
		}

		public List<XmlNode> GetItemsByLocation(int mapId)
		{
			return root.findChild(x => x.attrAsInt("id") == mapId).getChildrenOfType("item");
		}

		public bool IsUpgradeAvailable(int mapId)
		{
			return nextUpgrades(mapId).Count > 0;
		}

		public bool EnoughMoneyForUpgrade(int money, int gold, int mapId)
		{
			// True if any single next upgrade costs no more than the given money and no more than
			// the given gold.
			return nextUpgrades(mapId).Exists(x => x.attrAsInt("money") <= money && x.attrAsInt("gold") <= gold);
		}

		private List<XmlNode> nextUpgrades(int mapId)
		{
			var res = new List<XmlNode>();
			foreach (var item in GetItemsByLocation(mapId))
			{
				var userItem = app.Game.instance.user.items.getItem(item.attrAsInt("id"));
				var upgrades = item.getChildrenOfType("upgrade");
				// The player's upgrade level indexes the upgrade list. Level 1 with three upgrades
				// picks upgrades[1], the second one. An item that is not owned or is fully
				// upgraded adds nothing.
				if (userItem != null && userItem.upgrade < upgrades.Count)
				{
					res.Add(upgrades[userItem.upgrade]);
				}
			}
			return res;
		}
	}
}
