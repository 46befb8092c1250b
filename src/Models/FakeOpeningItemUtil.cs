/*
 * Works out which configured items are still locked and hands them out when the player's level
 * enters their range. parse runs once. It compares the item-open entries in the game XML with the
 * server's list of already opened ids and keeps only the unopened entries. getOpenItems returns
 * item XML data for each pending entry whose level range contains the given level. It then reports
 * each such entry to the server and drops it, so no entry is returned twice. getOpenItems needs
 * parse to have run first, because the pending list starts null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using utils;
using Xmls;
using Net;

namespace Models
{
  public class FakeOpeningItemUtil
  {
    private readonly GameXmlWrapper _gameXml;
    private readonly ItemsXmlWrapper _itemsXml;
    private readonly IServerFacade _serverFacade;

    private List<OpeningItem> _info;

    public FakeOpeningItemUtil(GameXmlWrapper gameXml, ItemsXmlWrapper itemsXml, IServerFacade serverFacade)
    {
      _gameXml = gameXml;
      _itemsXml = itemsXml;
      _serverFacade = serverFacade;
    }

    public void parse(LitJson.JsonData data)
    {
      // This guard makes parsing one-shot, so later server data is ignored.
      if (_info != null) return;

      _info = new List<OpeningItem>();
      // Without an "oi" key the pending list stays empty and nothing is ever unlocked.
      if (JsonDataAdapter.hasOwnProperty(data, "oi"))
      {
        // все открытые вещи
        string[] openItems = JsonDataAdapter.hasOwnProperty(data, "oi") ? JsonDataAdapter.extractStringArray(data["oi"]) : new string[0];
        // список вещей из конфигов которые должны открыться на определенном уровне
        XmlNodeList itemsItem = _gameXml["itemOpen"].ChildNodes;
        for (int i = 0; i < itemsItem.Count; i++)
        {
          XmlNode element = itemsItem[i];
          string itemId = element.attrAsString("id");
          // если одну из вещей из конфига не открыли
          if (Array.Find(openItems, x => x == itemId) == null)
          {
            // То добавляем её в список
            _info.Add(new OpeningItem()
            {
              id = itemId,
              items = element.attrAsString("items").Split(new char[] { ',' }),
              levelStart = element.attrAsInt("levelStart"),
              levelEnd = element.attrAsInt("levelEnd")
            });
          }
        }
      }
    }

    public List<ItemXmlData> getOpenItems(int level)
    {
      List<ItemXmlData> itemsXml = new List<ItemXmlData>();
      List<OpeningItem> openedInfo = new List<OpeningItem>();
      for (int i = 0; i < _info.Count; i++)
      {
        OpeningItem item = _info[i];
        // если уровень из конфига в нужном диапазоне
        if (level >= item.levelStart && level <= item.levelEnd)
        {
          // открываем вещь из конфига
          openedInfo.Add(item);
          // Each id in an entry's comma-separated list is matched against item XML by comparing id
          // text. An id with no match is skipped.
          for (int j = 0; j < item.items.Length; j++)
          {
            string id = item.items[j];
            // сохраняем её в список, который будет выведен в интерфейс
            for (int k = 0; k < _itemsXml.ItemsCount; k++)
            {
              ItemXmlData itemXml = _itemsXml[k];
              if (itemXml.Id.ToString() == id)
              {
                itemsXml.Add(itemXml);
                break;
              }
            }
          }
        }
      }

      // Saving after the loop keeps entries from being removed from _info while it is being
      // iterated.
      save(openedInfo);

      return itemsXml;
    }

    private void save(List<OpeningItem> openedInfo)
    {
      for (int i = 0; i < openedInfo.Count; i++)
      {
        OpeningItem item = openedInfo[i];
        // One server call is made per opened entry, passing only the entry id.
        _serverFacade.saveOpenedInterface(null, null, item.id);
        // Removal stops the same entry from coming back on a later level; for example, range 5–10
        // fires at level 5 only.
        _info.Remove(item);
      }
    }
  }

  public class OpeningItem
  {
    public string id;
    public string[] items;
    public int levelStart;
    public int levelEnd;
  }
}
