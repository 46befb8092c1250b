/*
 * Builds the world map's level models from a server JSON array of progress entries and caches them
 * by location id. Each array entry becomes a MapProgressData record. update passes every record to
 * findLocation. The first time an id is seen, findLocation creates a non-bonus MLocation through
 * the injected factory; after that it refreshes the cached one.
 */
using System;
using System.Collections.Generic;

using utils;
using Zenject;
using LitJson;
using MapProgressData = Models.BaseUser.MapProgressData;

namespace Models
{
  public class MMapFactory : Factory<JsonData, MMap>
  {	
  }

  /// <summary>
  /// Factory arguments come in the order location id, progress data, bonus flag.
  /// </summary>
  public class MLocationFactory : Factory<
      int,       // id
      MapProgressData,       // locationData
      bool,         // isBonusLevel
      MLocation> // Result
    {
    }

  /**
   * Модель карты мира
   */
  public class MMap
  {
    private readonly MLocationFactory _locationFactory;

    private readonly Dictionary<int, MLocation> _locations = new Dictionary<int, MLocation>();

    public readonly int id;

    public MMap(JsonData map, MLocationFactory locationFactory)
    {
      _locationFactory = locationFactory;
      id = 0;
      // A null or empty array leaves the map with no cached locations.
      if (map == null) return;
      if (JsonDataAdapter.toArray(map).Length == 0) return;

      var mapList = new List<MapProgressData>();

      for (int i = 0; i < map.Count; i++)
      {
        JsonData element = map[i];

        // "w" is required here, unlike in BaseUser, where it is optional.
        var item = new MapProgressData()
        {
          Id = JsonDataAdapter.toInt(element["i"]),
          GoldCount =  JsonDataAdapter.toInt(element["g"]),
          StarsCount = JsonDataAdapter.toInt(element["s"]),
          WinCount = JsonDataAdapter.toInt(element["w"])
        };

        if (JsonDataAdapter.hasOwnProperty(element, "at"))
        {
          item.Attempts = JsonDataAdapter.toInt(element["at"]);
        }
        if (JsonDataAdapter.hasOwnProperty(element, "ig"))
        {
          item.IsGold = Boolean.Parse(element["ig"].ToString());
        }

        mapList.Add(item);        
      }

      update(mapList);
    }    

    public void update(List<MapProgressData> map)
    {
      for (int i = 0; i < map.Count; ++i)
      {
        findLocation(map[i].Id, map[i]);
      }
    }

    /// <summary>
    /// Every lookup registers the location, so asking for an unknown id creates and caches it with
    /// default progress when locationData is null.
    /// </summary>
    public MLocation findLocation(int locationId, MapProgressData locationData = null)
    {
      MLocation loc = null;

      if (_locations.ContainsKey(locationId))
      {
        loc = _locations[locationId];
      }

      if (loc == null)
      {
        // Locations created here are always non-bonus.
        loc = _locationFactory.Create(locationId, locationData, false);
        _locations.Add(locationId, loc);
      }
      else
      {
        // A null locationData leaves an existing location's progress unchanged, because update
        // ignores null.
        loc.update(locationData);
      }

      return loc;
    }
  }
}
