using System.Collections.Generic;
using System.Xml;
using Models;
using utils;

namespace Kitchen
{
	// a device of the shop's kitchen: its upgrade level out of maxLevel and the price of the next upgrade
	public class ShopItem
	{
		public int id;
		public int level;
		public int maxLevel;
		public int gold;
		public int money;

		public bool isMax => level >= maxLevel;

		public string price => money > 0 ? gold + " + " + money : gold.ToString();

		// node: the device in shop.xml, whose upgrade children are its levels 1..n with their prices
		public static ShopItem create(XmlNode node, IMUser user)
		{
			var item = new ShopItem { id = node.attrAsInt("id"), level = user.items.find(node.attrAsInt("id")).upgrade };
			List<XmlNode> upgrades = node.getChildrenOfType("upgrade");
			item.maxLevel = upgrades.Count;
			if (!item.isMax)
			{
				item.gold = upgrades[item.level].attrAsInt("gold");
				item.money = upgrades[item.level].attrAsInt("money");
			}
			return item;
		}
	}
}
