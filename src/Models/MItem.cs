/*
 * Models one inventory item: its code, count and upgrade level, plus static data from item XML or,
 * when that has no entry, from booster XML. Count and upgrade change only through setters. The
 * setters clamp values to zero and fire OnChanged with the field name, the previous value and the
 * new value, and only when the value really changes. type is read only from booster XML, so items
 * found in item XML keep type 0.
 */
using Xmls;
using Engine;
using Zenject;
using LitJson;
using utils;
using System;
using System.Xml;

namespace Models
{
  /**
   * Модель одного итема
   */
  public class MItem : IObservable {
    /// <summary>
    /// Handlers receive the field name, then the old value and the new value.
    /// </summary>
    public System.Action<string, object, object> OnChanged { get; set; }
    
    public readonly int code;
    public readonly int type;
    public readonly ItemXmlData xml;
    public readonly XmlNode boosterXml;

    private readonly ItemsXmlWrapper _itemsXml;
    private readonly GameXmlWrapper _gameXml;

    public const string field_count = "count";
    private int _count;

    public const string field_upgrade = "upgrade";
    private int _upgrade;


    public MItem(int id, ItemsXmlWrapper itemsXml, GameXmlWrapper gameXml, JsonData itemObj = null) {
      _itemsXml = itemsXml;
      _gameXml = gameXml;

      code = id;
      xml = _itemsXml.GetItem(code);
      if (xml == null)
      {
        // Booster XML is consulted only when item XML has no entry for the code.
        boosterXml = _gameXml.getBoosterItem(code);
      }

      if (itemObj != null && JsonDataAdapter.hasOwnProperty(itemObj, "c")) {
        // JSON values go through the setters, so negative counts or upgrades are stored as 0.
        count = (int) itemObj["c"];
      }

      if (itemObj != null && JsonDataAdapter.hasOwnProperty(itemObj, "u"))
      {
        upgrade = (int)itemObj["u"];
      }

      if (boosterXml != null && boosterXml.hasOwnProperty("type"))
      {
        type = boosterXml.attrAsInt("type");
      }
    }

    public int count {
      get { return _count; }
      set {
        // Negative input clamps to 0; for example, count = -3 stores 0 and fires only if the old
        // count was non-zero.
        int newValue = value > 0 ? value : 0;
        if (_count != newValue) {
          var prev = _count;
          _count = newValue;
          OnChanged.safeCall(field_count, prev, _count);
        }
      }
    }

    public int upgrade {
      get { return _upgrade; }
      set {
        int newValue = value > 0 ? value : 0;
        if (_upgrade != newValue)
        {
          var prev = _upgrade;
          _upgrade = newValue;
          OnChanged.safeCall(field_upgrade, prev, _upgrade);
        }
      }
    }

    public bool isDouble
    {
      get
      {
        return false;
      }
    }

    public bool isTechnic
    {
      get
      {
        return xml != null && xml.IsDevice;
      }
    }
  }
}
