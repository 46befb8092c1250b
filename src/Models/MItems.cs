/*
 * Keeps the player's item list, built from server JSON keyed by item code. find prefers the
 * highest-coded in-stock item of a requested type. Failing that, it takes the item with that exact
 * code, and otherwise it creates one, storing it only when item XML knows the code. add merges
 * incoming items into stored ones by code.
 */
using System.Collections.Generic;

using LitJson;

using Xmls;

namespace Models
{
  public class MItems {
    public readonly List<MItem> items;
    
    private readonly ItemsXmlWrapper _itemsXml;
    private readonly GameXmlWrapper _gameXml;

    public MItems(JsonData data, ItemsXmlWrapper itemsXml, GameXmlWrapper gameXml) {
      _itemsXml = itemsXml;
      _gameXml = gameXml;
      items = new List<MItem>();
      // Each key must be integer text, or int.Parse throws.
      foreach(string key in data.Keys) {
        JsonData itemObj = data[key];
        items.Add(new MItem(int.Parse(key), _itemsXml, _gameXml, itemObj));
      }
    }

    public MItem getItem(int id) {
      return items.Find(x => x.code == id);
    }

    public MItem find(int itemCode)
    {
      MItem foundItem = null;
      // Among the items of the requested type that are in stock, take the one with the highest code
      for (int i = 0; i < items.Count; i++)
      {        
        MItem item = items[i];
        if (item.type == itemCode && item.count > 0)
        {         
          // Ties are broken by the highest code; for example, codes 3 and 7 of the same type in
          // stock give 7.
          if (foundItem == null || item.code > foundItem.code)
          {
            foundItem = item;
          }
        }
      }

      if (foundItem != null) return foundItem;

      var exitItem = getItem(itemCode);
      if (exitItem != null) return exitItem;

      // A fresh item has count 0. Without item XML data it is returned to the caller but not
      // stored.
      var newItem = getNewItem(itemCode);
      if (newItem.xml != null) items.Add(newItem);

      return newItem;
    }

    public void add(List<MItem> newItems) {
      for (int i = 0; i < newItems.Count; i++)
      {
        MItem newItem = newItems[i];
        // find can return an item of the requested type with a different code, or a new item that
        // was not stored. This condition merges only into a stored item with the same code.
        MItem item = find(newItem.code);
        if (item != null && item.code == newItem.code && items.Contains(item))
        {
          // Counts add up while upgrade is overwritten; for example, 2 owned plus 3 incoming gives
          // 5.
          item.count += newItem.count;
          item.upgrade = newItem.upgrade;

        }
        else
        {
          items.Add(newItem);
        }
      }
    }

    private MItem getNewItem(int id) {
      return new MItem(id, _itemsXml, _gameXml);
    }
  }
}
