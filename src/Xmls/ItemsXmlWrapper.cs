/*
 * Reads items.xml once into a list of ItemXmlData and serves items by list index or by id. Load
 * must run before any use.
 */
using System.Collections.Generic;
using Engine.Cache;

namespace Xmls
{
	public class ItemsXmlWrapper : XmlWrapper
	{
		private List<ItemXmlData> _items;

		public ItemsXmlWrapper(IFileCache fileCache) : base(fileCache, "items.xml")
		{
		}

		public void Load()
		{
			read();
			_items = new List<ItemXmlData>();
			foreach (System.Xml.XmlNode node in root.ChildNodes)
			{
				_items.Add(new ItemXmlData(node));
			}
		}

		public int ItemsCount => _items.Count;

		/// <summary>
		/// The index is the item's position in the file, not its id.
		/// </summary>
		public ItemXmlData this[int index] => _items[index];

		public ItemXmlData GetItem(int id)
		{
			return _items.Find(x => x.Id == id);
		}

		public List<ItemUpgradeData> GetItemUpgrades(int id)
		{
			return GetItem(id).Upgrades;
		}
	}
}
