/*
 * Reads game.xml and answers lookups in its sections: boosters, chests, locations or bonus levels,
 * floors and maps. Most of these are matched by an id attribute. load must run first.
 */
using System.Collections.Generic;
using System.Xml;
using Engine.Cache;
using utils;

namespace Xmls
{
	public class GameXmlWrapper : XmlWrapper
	{
		public GameXmlWrapper(IFileCache fileCache) : base(fileCache, "game.xml")
		{
		}

		public void load()
		{
			read();
		}

		public XmlNode this[string section] => root[section];

		public XmlNode getBoosterItem(int id)
		{
			return root["boosters"].findChild(x => x.attrAsInt("id") == id);
		}

		public XmlNodeList getAllBoosters()
		{
			return root["boosters"].ChildNodes;
		}

		public XmlNode getSubChest(int chestId, int subId)
		{
			// The ?. gives null when the chest is missing, instead of searching its children.
			return root["chests"].findChild(x => x.attrAsInt("id") == chestId)?.findChild(x => x.attrAsInt("id") == subId);
		}

		public XmlNode getLocation(string id, bool isBonus)
		{
			// isBonus picks the bonusLevels section instead of locations; ids are compared as
			// strings.
			return root[isBonus ? "bonusLevels" : "locations"].findChild(x => x.attrAsString("id") == id);
		}

		public int getLevelEnergy(int levelId, bool isBonus)
		{
			return getLocation(levelId.ToString(), isBonus).attrAsInt("energy");
		}

		public XmlNode getFloor(int i)
		{
			// Picks a floor by its position in the floors section, not by an id.
			return root["floors"].ChildNodes[i];
		}

		public XmlNode getMapById(int id)
		{
			return root["maps"].findChild(x => x.attrAsInt("id") == id);
		}

		public List<XmlNode> getAllMaps()
		{
			return root["maps"].getChildrenOfType("map");
		}
	}
}
