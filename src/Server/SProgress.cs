/*
 * Keeps progress values (last and started level, map id, block post, level map, map updates, bonus
 * map, chief help and chests) as JSON. Each value is read lazily from progressObject into the
 * shared LocalServer.instance.properties cache under a "p_"-prefixed short key. Each change is
 * written to that cache and sent through LocalDataManager.asyncDataUpdate under section "p".
 * SBaseProgress supplies these getters and setters and neutral defaults for the progress rules,
 * which SProgress overrides. Most SProgress edits copy a stored list by serialising and re-parsing
 * it, change the copy and pass the whole list to the matching setter. progressObject must be set
 * before any getter first misses the cache.
 */
using System;
using System.Collections.Generic;
using externalLib;
using LitJson;
using UnityEngine;
using System.Linq;
using System.Xml;
using utils;

namespace Server
{
	/// <summary>
	/// Holds the cached getters and setters and gives every overridable rule a do-nothing or
	/// neutral result (0, -1, null or false).
	/// </summary>
	public class SBaseProgress : ISProgress
	{
		/// <summary>
		/// Short keys name fields both in progressObject and, with the "p_" prefix, in the shared
		/// properties cache, so renaming one changes where earlier saved data is looked up.
		/// </summary>
		protected const int DEFAULT_MAP_ID = 0;
		protected const int DEFAULT_BLOCK_POST = 0;
		protected const string KEY_MAP = "m";
		protected const string KEY_MAP_UPDATES = "mu";
		protected const string KEY_BONUS_MAP = "bm";
		protected const string KEY_LAST_LEVEL = "c";
		protected const string KEY_BLOCK_POST = "b";
		protected const string KEY_CHIEF_HELP = "ch";
		protected const string KEY_CHEST = "ce";
		protected const string KEY_LAST_VERSION_LEVELS_CONFIG = "a";
		protected const string KEY_STARTED_LEVEL = "d";
		protected const string KEY_MAP_ID = "e";
		protected const string KEY_VIP = "v";
		protected const string KEY_CHEST_NEED_REGENERATE = "r";
		protected const string KEY_MAP_OLD = "mo";
		
		public const int AUTO_REWARD_TO = 13;

		public static int CHIEFSHELP_STATUS_OPEN = 0;
		public static int CHIEFSHELP_STATUS_RECEIVED = 1;
	
		public const int CHEST_STATUS_START = 0;
		public const int CHEST_STATUS_AVAILABLE = 1;
		public const int CHEST_STATUS_RECEIVED = 2;

		protected const int MAX_STARS = 3;

		/// <summary>
		/// Source of values the cache has not seen yet; it is read only on a cache miss, so later
		/// changes to it are not picked up for keys already cached.
		/// </summary>
		public JsonData progressObject { get; set; }

		/// <summary>
		/// Scratch dictionary rebuilt by every setter before it is passed to asyncDataUpdate.
		/// </summary>
		private Dictionary<string, object> pairs;

		/// <summary>
		/// Scans the star tiers from MAX_STARS down to 1 and returns the first tier for which the
		/// first attribute read is not -1 and gold reaches the threshold from the second read. For
		/// example, with star1=100, star2=200, star3=300 and gold 250, tier 3 fails, tier 2 passes
		/// and 2 is returned. Returns 0 when no tier is reached.
		/// </summary>
		public int calculateStartsCount(XmlNode levelData, int gold)
		{
			int starsCount = 0;
			for (int i = MAX_STARS; i >= 1; i--)
			{
				if (XmlDataAdapter.attrAsInt(levelData, "star"+i, true) != -1 && gold >= XmlDataAdapter.attrAsInt(levelData, "star"+i, false))
				{
					starsCount = i;
					break;
				}
			}
			return starsCount;
		}

		/// <returns> the blockPost.</returns>
		public int getBlockPost()
		{
			// Unlike the other getters, this one has no fallback, so the "b" field must exist in
			// progressObject on the first read. int.Parse of ToString accepts both a plain int and
			// a JsonData number held in the cache.
			object value;
			if (!LocalServer.instance.properties.TryGetValue("p_"+KEY_BLOCK_POST, out value))
				LocalServer.instance.properties["p_"+KEY_BLOCK_POST] = (int) progressObject[KEY_BLOCK_POST];
			return int.Parse(LocalServer.instance.properties["p_"+KEY_BLOCK_POST].ToString());
		}

		public int getStartedLevel()
		{
			// получить из локального кеша
			object value;
			// Falls back to 0 when progressObject has no "d" field, and caches that default, so it
			// is not looked up again.
			if (!LocalServer.instance.properties.TryGetValue("p_"+KEY_STARTED_LEVEL, out value))
				LocalServer.instance.properties["p_"+KEY_STARTED_LEVEL] = JsonDataAdapter.hasOwnProperty(progressObject, KEY_STARTED_LEVEL)?(int) progressObject[KEY_STARTED_LEVEL]:0;
			return int.Parse(LocalServer.instance.properties["p_"+KEY_STARTED_LEVEL].ToString());
		}

		public void setStartedLevel(int id)
		{
			// "p_d" is the same cache key that getStartedLevel builds from KEY_STARTED_LEVEL.
			LocalServer.instance.properties["p_d"] = id;

			// The cache is updated first, so reads return the new value at once while
			// asyncDataUpdate stores it.
			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_STARTED_LEVEL, id);
			
			LocalDataManager.asyncDataUpdate("p", KEY_STARTED_LEVEL, pairs);
		}

		public void setLastLevel(int levelId)
		{
			LocalServer.instance.properties["p_"+KEY_LAST_LEVEL] = levelId;

			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_LAST_LEVEL, levelId);

			LocalDataManager.asyncDataUpdate("p", KEY_LAST_LEVEL, pairs);
		}
                
        /// <summary>
        /// Id последней карты
        /// </summary>
        public int getMapId()
		{
			object value;
            // A missing "e" field yields map id 0, the same value as DEFAULT_MAP_ID.
            if (!LocalServer.instance.properties.TryGetValue("p_"+KEY_MAP_ID, out value))
				LocalServer.instance.properties["p_"+KEY_MAP_ID] = JsonDataAdapter.hasOwnProperty(progressObject, KEY_MAP_ID)?(int) progressObject[KEY_MAP_ID]:0;
			return int.Parse(LocalServer.instance.properties["p_"+KEY_MAP_ID].ToString());
        }

        public void setMapId(int i)
		{
			LocalServer.instance.properties["p_"+KEY_MAP_ID] = i;

			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_MAP_ID, i);

			LocalDataManager.asyncDataUpdate("p", KEY_MAP_ID, pairs);
		}

		public void setBlockPost(int id)
		{
			LocalServer.instance.properties["p_"+KEY_BLOCK_POST] = id;

			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_BLOCK_POST, id);
			
			LocalDataManager.asyncDataUpdate("p", KEY_BLOCK_POST, pairs);
		}

		
		/// <returns>id уровня для игры</returns>
        public int getLastLevel() // p["c"] - ид последнего уровня для игры
		{
			object value;
            // A missing "c" field yields level 0.
            if (!LocalServer.instance.properties.TryGetValue("p_"+KEY_LAST_LEVEL, out value))
				LocalServer.instance.properties["p_"+KEY_LAST_LEVEL] = JsonDataAdapter.hasOwnProperty(progressObject, KEY_LAST_LEVEL) ? (int) progressObject[KEY_LAST_LEVEL]:0;
			return int.Parse(LocalServer.instance.properties["p_"+KEY_LAST_LEVEL].ToString());
        }
       
		public JsonData getBonusMap()
		{
			object value;
			// The bonus map, map, map updates, chief help and chest getters cache null when the
			// field is absent. A cached null still counts as present in TryGetValue, so
			// progressObject is not consulted again for that key.
			if (!LocalServer.instance.properties.TryGetValue("p_"+KEY_BONUS_MAP, out value))
				LocalServer.instance.properties["p_"+KEY_BONUS_MAP] = JsonDataAdapter.hasOwnProperty(progressObject, KEY_BONUS_MAP) ? progressObject[KEY_BONUS_MAP] :null;
			return (JsonData) LocalServer.instance.properties["p_"+KEY_BONUS_MAP];
		}

		public void setBonusMap(JsonData levels)
		{
			LocalServer.instance.properties["p_"+KEY_BONUS_MAP] = levels;

			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_BONUS_MAP, levels);
			LocalDataManager.asyncDataUpdate("p", KEY_BONUS_MAP, pairs);
		}

		public object getMap()
		{
			object value;
			if (!LocalServer.instance.properties.TryGetValue("p_"+KEY_MAP, out value))
				LocalServer.instance.properties["p_"+KEY_MAP] = JsonDataAdapter.hasOwnProperty(progressObject, KEY_MAP) ? progressObject[KEY_MAP] :null;
			return LocalServer.instance.properties["p_"+KEY_MAP];
		}

        public void setMap(JsonData map)
		{
			LocalServer.instance.properties["p_"+KEY_MAP] = map;

			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_MAP, map);

			LocalDataManager.asyncDataUpdate("p", KEY_MAP, pairs);
		}

        public object getMapUpdate()
		{
			object value;
			if (!LocalServer.instance.properties.TryGetValue("p_"+KEY_MAP_UPDATES, out value))
				LocalServer.instance.properties["p_"+KEY_MAP_UPDATES] = JsonDataAdapter.hasOwnProperty(progressObject, KEY_MAP_UPDATES) ? progressObject[KEY_MAP_UPDATES] :null;
			return (JsonData) LocalServer.instance.properties["p_"+KEY_MAP_UPDATES];
		}

        public void setMapUpdate(JsonData map)
        {
			LocalServer.instance.properties["p_"+KEY_MAP_UPDATES] = map;

			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_MAP_UPDATES, map);

			LocalDataManager.asyncDataUpdate("p", KEY_MAP_UPDATES, pairs);
		}

		public JsonData getChiefHelp()
		{
			object value;
			if (!LocalServer.instance.properties.TryGetValue("p_"+KEY_CHIEF_HELP, out value))
				LocalServer.instance.properties["p_"+KEY_CHIEF_HELP] = JsonDataAdapter.hasOwnProperty(progressObject, KEY_CHIEF_HELP) ? progressObject[KEY_CHIEF_HELP] :null;
			return (JsonData) LocalServer.instance.properties["p_"+KEY_CHIEF_HELP];
		}

		public void setChiefHelp(JsonData map)
		{
			LocalServer.instance.properties["p_"+KEY_CHIEF_HELP] = map;

			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_CHIEF_HELP, map);

			LocalDataManager.asyncDataUpdate("p", KEY_CHIEF_HELP, pairs);
		}

		public object getChest()
		{
			object value;
			if (!LocalServer.instance.properties.TryGetValue("p_"+KEY_CHEST, out value))
				LocalServer.instance.properties["p_"+KEY_CHEST] = JsonDataAdapter.hasOwnProperty(progressObject, KEY_CHEST) ? progressObject[KEY_CHEST] :null;
			return LocalServer.instance.properties["p_"+KEY_CHEST];
		}

		public void setChest(JsonData map)
		{
			LocalServer.instance.properties["p_"+KEY_CHEST] = map;

			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_CHEST, map);

			LocalDataManager.asyncDataUpdate("p", KEY_CHEST, pairs);
		}

		/// <summary>
		/// Has no body; persistence happens in each setter through asyncDataUpdate.
		/// </summary>
		public void save()
		{
		}

		public virtual void checkLevelOnBlock(int levelId)
		{
		} 

		public virtual void setPassLevelStars(int levelId)
		{
		}

		public virtual int getPassLevelStars()
		{
			return 0;
		}

		public virtual void setPassLevelStars()
		{
		}

		public virtual bool updateChiefshelp(int id = -1, int status = -1)
		{
			return false;
		}

		public virtual int calculateMapId()
		{
			return DEFAULT_MAP_ID;
		}

		public virtual XmlNode updateMap(int levelId, int gold, bool statusLevelPass, int completedCount, int attemtps, bool isGold)
		{
			return null;
		}

		public virtual XmlNode massMapUpdate(int minLevelId, int maxLevelId, int gold, bool statusLevelPass, int completedCount, int attemtps, bool isGold)
		{
			return null;
		}

		public virtual JsonData getChestDataFromList(int id = -1)
		{
			return null;
		}

		public virtual void createChest(int id, int stars)
		{
		}

		public virtual void updateBlockPost(int id)
		{
		}

		public virtual bool updateChest(int id, int status)
		{
			return false;
		}

		public virtual int getLevelWinCount(int levelId)
		{
			return -1;
		}

		public virtual XmlNode setMapUpdateData(int mapId, Dictionary<string, string> elementsData)
		{
			return null;
		}

		public virtual Dictionary<string, string> getMapUpdateData(int mapId)
		{
			return null;
		}

		public virtual bool hasMapUpdateData()
		{
			return false;
		}

		public virtual int GetClaimTimestamp(int mapId)
		{
			return 0;
		}

		public virtual void setMapClaimData(int mapId, int claimTime)
		{
		}

		public virtual int GetMapStarsCount(int mapId)
		{
			return 0;
		}

		public virtual void AddMapStars(int mapId, int starsCount)
		{
		}

		public virtual void DecreaseMapStars(int mapId, int count)
		{
		}
	}

	/// <summary>
	/// Applies the progress rules to the JSON lists. Level records hold "i" (level id), "g" (gold),
	/// "s" (stars), "w", "at" and "ig". Map update records hold "i" (map id) and optional "s", "t"
	/// and "up". Chest records hold "i", "t" and "s", and chief help records hold "i" and "s".
	/// </summary>
	public class SProgress : SBaseProgress
	{
		/// <summary>
		/// Stars from the last updateMap call; -1 until one has been made.
		/// </summary>
		private int _starsOnLevel = -1;

		public override void checkLevelOnBlock(int levelId)
		{
			int currentBlock = getBlockPost();
			int nextBlock = currentBlock+1;

			XmlNode nextPost = XmlDataAdapter.findChild(LocalServer.instance.gameXML["posts"], delegate(XmlNode x) {
				return XmlDataAdapter.attrAsInt(x, "id") == nextBlock;
			});
			int levelFrom = nextPost == null ? -1 : XmlDataAdapter.attrAsInt(nextPost, "level", false);
		} 

		public override void setPassLevelStars(int starsCount)
		{
			_starsOnLevel = starsCount;
		}

		public override int getPassLevelStars()
		{
			return _starsOnLevel;
		}

		private int getPassedLevelId(int levelId)
		{
			// Returns levelId itself, not a list index, when a record with that "i" exists, and -1
			// when none exists or no map is stored.
			object map = getMap();
			if (map != null) 
			{
				List<JsonData> converted = new List<JsonData>();
				JsonData item = new JsonData();
				foreach(JsonData data in Json.ToObject(Json.ToJson(map, false, false)))
				{
					converted.Add(data);
				}
				for(int i=0; i<converted.Count; i++)
				{
					if (int.Parse(converted[i]["i"].ToString()) == levelId)
					{
						return levelId;
					}
				}
			}
			return -1;
		}

		public override int getLevelWinCount(int levelId)
		{
			// Returns the "w" field of the first record whose "i" matches, or -1 when there is
			// none or no map is stored.
			object map = getMap();
			if (map != null) 
			{
				List<JsonData> converted = new List<JsonData>();
				JsonData item = new JsonData();
				foreach(JsonData data in Json.ToObject(Json.ToJson(map, false, false)))
				{
					converted.Add(data);
				}
				for(int i=0; i<converted.Count; i++)
				{
					if (int.Parse(converted[i]["i"].ToString()) == levelId)
					{
						return (int)converted[i]["w"];
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns a fresh array of map update records. The stored value may be an object whose
		/// "mu" field is a non-empty array, or a collection of records itself, and both shapes are
		/// flattened into one array. Returns an empty array when nothing is stored, so callers can
		/// loop without null checks.
		/// </summary>
		private JsonData MapUpdateData()
		{
			JsonData result = new JsonData();
			result.SetJsonType(JsonType.Array);

			object data = getMapUpdate();

			if (data != null)
			{
				JsonData converted = Json.ToObject(Json.ToJson(data, false, false));
				if (JsonDataAdapter.hasOwnProperty(converted, KEY_MAP_UPDATES) && converted[KEY_MAP_UPDATES].IsArray && converted[KEY_MAP_UPDATES].Count > 0)
				{
					for (int i = 0; i < converted[KEY_MAP_UPDATES].Count; ++i)
					{
						result.Add(converted[KEY_MAP_UPDATES][i]);
					}
				}
				else
				{
					foreach(JsonData map in converted)
					{
						result.Add(map);
					}
				}

			}

			return result;
		}

		public override void DecreaseMapStars(int mapId, int count)
		{
			// The result is a copy, so the edit below only takes effect once it is passed to
			// setMapUpdate.
			JsonData result = MapUpdateData();

			for (int i = 0; i < result.Count; ++i)
			{
				JsonData data = result[i];
				if (data["i"].Equals((JsonData) mapId))
				{
					// Only an existing "s" is lowered; when the record has no "s" or no record has
					// the map id, nothing is stored. For example, s=10 and count 3 store 7.
					if (JsonDataAdapter.hasOwnProperty(data, "s"))
					{
						data["s"] = JsonDataAdapter.toInt(data["s"]) - count;
						setMapUpdate(JsonMapper.ToObject(JsonMapper.ToJson(result)));
					}

					break; // We`ve found element and updated it so no need to search further
				}
			}
		}

		public override void AddMapStars(int mapId, int starsCount)
		{
			JsonData result = MapUpdateData();

			for (int i = 0; i < result.Count; ++i)
			{
				JsonData data = result[i];

				// The JsonData cast lets Equals compare against the stored number node.
				if (data["i"].Equals((JsonData) mapId))
				{
					if (JsonDataAdapter.hasOwnProperty(data, "s"))
					{
						data["s"] = JsonDataAdapter.toInt(data["s"]) + starsCount;
					}
					else
					{
						// Creates an integer node before adding, so a record without stars gets
						// starsCount added to that new node's value.
						data["s"] = new JsonData();
						data["s"].SetJsonType(JsonType.Int);
						data["s"] = JsonDataAdapter.toInt(data["s"]) + starsCount;
					}

					setMapUpdate(JsonMapper.ToObject(JsonMapper.ToJson(result)));

					return; // We`ve found element and updated it so no need to search further
				}
			}

			// When no record has this map id, a new one with "i" and "s" is appended.
			JsonData newMapUpdateData = new JsonData();
			newMapUpdateData["i"] = mapId;
			newMapUpdateData["s"] = starsCount;
			result.Add(newMapUpdateData);
			setMapUpdate(JsonMapper.ToObject(JsonMapper.ToJson(result)));
		}

		public override void setMapClaimData(int mapId, int claimTime)
		{
			JsonData result = MapUpdateData();

			for (int i = 0; i < result.Count; ++i)
			{
				JsonData data = result[i];

				// Records "t" as claimTime plus Engine.Utils.Day. When the map id has no record,
				// nothing is stored.
				if (data["i"].Equals((JsonData) mapId))
				{
					if (JsonDataAdapter.hasOwnProperty(data, "t"))
					{
						data["t"] = claimTime + Engine.Utils.Day;
					}
					else
					{
						data["t"] = new JsonData();
						data["t"].SetJsonType(JsonType.Int);
						data["t"] = claimTime + Engine.Utils.Day;
					}

					setMapUpdate(JsonMapper.ToObject(JsonMapper.ToJson(result)));

					break; // We`ve found element and updated it so no need to search further
				}
			}
		}

		public override XmlNode setMapUpdateData(int mapId, Dictionary<string, string> elementsData)
		{
			JsonData result = MapUpdateData();

			for (int i = 0; i < result.Count; ++i)
			{
				JsonData data = result[i];

				if (data["i"].Equals((JsonData) mapId))
				{
					// Merges into the existing "up" strings: keys in elementsData overwrite
					// matching keys, and other stored keys are kept. For example, stored {a:1,b:2}
					// merged with {b:3,c:4} gives {a:1,b:3,c:4}.
					if (JsonDataAdapter.hasOwnProperty(data, "up"))
					{
						Dictionary<string, string> currentUpdateData =
							Json.ToObject<Dictionary<string, string>>(Json.ToJson(data["up"], false, false));

						foreach (KeyValuePair<string, string> pair in elementsData)
						{
							if (currentUpdateData.ContainsKey(pair.Key))
							{
								currentUpdateData[pair.Key] = pair.Value;
							}
							else
							{
								currentUpdateData.Add(pair.Key, pair.Value);
							}
						}

						data["up"] = Json.ToObject(Json.ToJson(currentUpdateData, false, false));
						setMapUpdate(JsonMapper.ToObject(JsonMapper.ToJson(result)));
					}
					else
					{
						data["up"] = new JsonData();
						data["up"] = Json.ToObject(Json.ToJson(elementsData, false, false));
						setMapUpdate(JsonMapper.ToObject(JsonMapper.ToJson(result)));
					}

					// Returns null in every path; the XmlNode return type carries no data here.
					return null; // We`ve found element and updated it so no need to search further
				}
			}

			// No record for this map id, so a new one holds just "i" and the given "up" strings.
			JsonData newMapUpdateData = new JsonData();
			newMapUpdateData["i"] = mapId;
			newMapUpdateData["up"] = Json.ToObject(Json.ToJson(elementsData, false, false));
			result.Add(newMapUpdateData);
			setMapUpdate(JsonMapper.ToObject(JsonMapper.ToJson(result)));
			return null;
		}

		public override int GetClaimTimestamp(int mapId)
		{
			// Returns the stored "t" of the first matching record, that is, the value
			// setMapClaimData stored, or 0 when there is none.
			JsonData mapsData = MapUpdateData();

			for (int i = 0; i < mapsData.Count; ++i)
			{
				JsonData data = mapsData[i];

				if (data["i"].Equals((JsonData) mapId) && JsonDataAdapter.hasOwnProperty(data, "t"))
				{
					return JsonDataAdapter.toInt(data["t"]);
				}
			}

			return 0;
		}

		public override bool hasMapUpdateData()
		{
			return MapUpdateData().Count > 0;
		}

		public override Dictionary<string, string> getMapUpdateData(int mapId)
		{
			Dictionary<string, string> updateData = new Dictionary<string, string>();

			JsonData result = MapUpdateData();

			// No break is used, so when several records share the map id and have "up", the last
			// one wins. Returns an empty dictionary when none match.
			for (int i = 0; i < result.Count; ++i)
			{
				JsonData data = result[i];

				if (data["i"].Equals((JsonData) mapId) && JsonDataAdapter.hasOwnProperty(data, "up"))
				{
					updateData = Json.ToObject<Dictionary<string, string>>(Json.ToJson(data["up"], false, false));
				}
			}

			return updateData;
		}

		public override int GetMapStarsCount(int mapId)
		{
			// Returns "s" of the first matching record that has it, or 0.
			JsonData result = MapUpdateData();

			for (int i = 0; i < result.Count; ++i)
			{
				JsonData data = result[i];

				if (data["i"].Equals((JsonData) mapId) &&	JsonDataAdapter.hasOwnProperty(data, "s"))
				{
					return JsonDataAdapter.toInt(data["s"]);
				}
			}

			return 0;
		}

		/// <summary>
		/// Merges one level result into the stored level list. When statusLevelPass is false, the
		/// record gets the higher gold, the stars from the last call are reset to 0 and null is
		/// returned. When it is true, stars are computed from gold. An existing record keeps the
		/// maximum of "g", "s", "w" and "at", while "ig" is overwritten; otherwise a new record is
		/// appended. A passed level may advance the last level, and the level's bonus XML node can
		/// be returned.
		/// </summary>
		public override XmlNode updateMap(int levelId, int gold, bool statusLevelPass, int completedCount, int attemtps, bool isGold)
		{
			JsonData levels = new JsonData();
			levels.SetJsonType(JsonType.Array);
			// Rebuilt as a new array from a copy of the stored map, so the cached value is not
			// touched until setMap.
			object locations = getMap();
			JsonData dataFromList = new JsonData();
			if (locations != null) 
			{
				foreach(JsonData item in Json.ToObject(Json.ToJson(locations, false, false)))
				{
					levels.Add(item);
				}
			}
			XmlNode currentLevel = XmlDataAdapter.findChild(LocalServer.instance.gameXML["locations"], delegate(XmlNode x) {
				return XmlDataAdapter.attrAsInt(x, "id") == levelId;
			});
			// Holds the level id here, or -1; in the passed branch the same variable is reused for
			// a list index.
			int isLevelPassed = getPassedLevelId(XmlDataAdapter.attrAsInt(currentLevel, "id"));
			// A failed first attempt still gets a record with 0 stars, so later calls find it.
			if (!statusLevelPass && isLevelPassed == -1)
			{
				dataFromList = new JsonData();
				dataFromList.SetJsonType(JsonType.Object);
				dataFromList["i"] = XmlDataAdapter.attrAsInt(currentLevel, "id");
				dataFromList["g"] = gold;
				dataFromList["s"] = 0;
				dataFromList["w"] = completedCount;
				dataFromList["at"] = attemtps;
				dataFromList["ig"] = isGold;
				levels.Add(dataFromList);
			}
			if (!statusLevelPass)
			{
				if (isLevelPassed != -1)
				{
					bool isLevelUpdate = false;
					for(int i=0; i<levels.Count; i++)
					{
						if ((int)levels[i]["i"] == isLevelPassed)
						{
							levels[i]["g"] = System.Math.Max((int) levels[i]["g"], gold);
							isLevelUpdate = true;
							break;
						}
					}
					if (!isLevelUpdate)
					{
						dataFromList = new JsonData();
						dataFromList.SetJsonType(JsonType.Object);
						dataFromList["i"] = XmlDataAdapter.attrAsInt(currentLevel, "id");
						dataFromList["g"] = gold;
						dataFromList["s"] = 0;
						dataFromList["w"] = completedCount;
						dataFromList["at"] = attemtps;
						dataFromList["ig"] = isGold;
						levels.Add(dataFromList);
					}
				}

				// DEFAULT_BLOCK_POST is 0, so a failed attempt leaves 0 as the stars for
				// getPassLevelStars.
				setPassLevelStars(DEFAULT_BLOCK_POST);
				setMap(JsonMapper.ToObject(JsonMapper.ToJson(levels)));

				return null;
			}
			else
			{
				setPassLevelStars(calculateStartsCount(currentLevel, gold));
				isLevelPassed = -1;
				// Searches for the list index of this level's record.
				for (int i = 0; i < levels.Count; i++)
				{
					if (int.Parse(levels[i]["i"].ToString()) == XmlDataAdapter.attrAsInt(currentLevel, "id"))
					{
						isLevelPassed = i;
						break;
					}
				}
				if (isLevelPassed != -1)
				{
					// Old values are read before the max updates, so the star1 threshold check
					// below compares against the gold held before this call.
					int prevStars 	= (int) levels[isLevelPassed]["s"];
					int prevGold 	= (int) levels[isLevelPassed]["g"];
					levels[isLevelPassed]["g"] = System.Math.Max((int) levels[isLevelPassed]["g"], gold);
					levels[isLevelPassed]["s"] = System.Math.Max((int) levels[isLevelPassed]["s"], getPassLevelStars());
					levels[isLevelPassed]["w"] = System.Math.Max((int) levels[isLevelPassed]["w"], completedCount);
					
					// Older records may lack "at" or "ig", so these fields are created when
					// absent.
					if (JsonDataAdapter.hasOwnProperty(levels[isLevelPassed], "at")) 
					{
						levels[isLevelPassed]["at"] = System.Math.Max((int) levels[isLevelPassed]["at"], attemtps);
					}
					else
					{
						levels[isLevelPassed]["at"] = new JsonData();
						levels[isLevelPassed]["at"].SetJsonType(JsonType.Int);
						levels[isLevelPassed]["at"] = attemtps;
					}

					if (JsonDataAdapter.hasOwnProperty(levels[isLevelPassed], "ig")) 
					{
						levels[isLevelPassed]["ig"] = isGold;
					}
					else
					{
						levels[isLevelPassed]["ig"] = new JsonData();
						levels[isLevelPassed]["ig"].SetJsonType(JsonType.Boolean);
						levels[isLevelPassed]["ig"] = isGold;
					}
					
					JsonData serverData = JsonMapper.ToObject(Json.ToJson(levels, false, false));
					setMap(serverData);

					// With statusLevelPass true here, the first clause holds whenever the stored
					// stars are not -1. The second covers gold first reaching star1. For example,
					// prevGold 80, star1 100 and gold 120 crosses the threshold.
					if ((prevStars != -1 && statusLevelPass) || (prevGold < XmlDataAdapter.attrAsInt(currentLevel, "star1") && gold >= XmlDataAdapter.attrAsInt(currentLevel, "star1"))) 
					{   
						// Moves the last level forward only when the level just played is the
						// current last level, so replaying an earlier level does not skip ahead.
						if (levelId == getLastLevel()) 
						{
							setLastLevel(levelId + 1);
						}

						if (XmlDataAdapter.hasOwnProperty(currentLevel, "bonus"))
						{
							return currentLevel["bonus"];
						}
					}

					return null;
				}
				else
				{
					// First record for a passed level, holding the computed stars.
					dataFromList = new JsonData();
					dataFromList.SetJsonType(JsonType.Object);
					dataFromList["i"] = XmlDataAdapter.attrAsInt(currentLevel, "id");
					dataFromList["g"] = gold;
					dataFromList["s"] = getPassLevelStars();
					dataFromList["w"] = completedCount;
					dataFromList["at"] = attemtps;
					dataFromList["ig"] = isGold;
					levels.Add(dataFromList);

					setMap(Json.ToObject(Json.ToJson(levels, false, false)));

					// For a new record, reaching star1 sets the last level to levelId + 1 without
					// comparing it with the current last level.
					if (gold >= XmlDataAdapter.attrAsInt(currentLevel, "star1")) 
					{
						setLastLevel(levelId + 1);
					}
					return null;
				}
			}
		}

		/// <summary>
		/// Appends one record per id from minLevelId to maxLevelId inclusive, each with the same
		/// gold, 0 stars, win count, attempts and gold flag, after the records already stored. When
		/// minLevelId exceeds maxLevelId, the list is saved unchanged. Always returns null.
		/// </summary>
		public override XmlNode massMapUpdate(int minLevelId, int maxLevelId, int gold, bool statusLevelPass, int completedCount, int attemtps, bool isGold)
		{
			JsonData levels = new JsonData();
			levels.SetJsonType(JsonType.Array);
			object locations = getMap();
			JsonData dataFromList = new JsonData();
			if (locations != null) 
			{
				foreach(JsonData item in Json.ToObject(Json.ToJson(locations, false, false)))
				{
					levels.Add(item);
				}
			}
			for(int levelId=minLevelId; levelId<=maxLevelId; levelId++)
			{
				dataFromList = new JsonData();
				dataFromList.SetJsonType(JsonType.Object);
				dataFromList["i"] = levelId;
				dataFromList["g"] = gold;
				dataFromList["s"] = 0;
				dataFromList["w"] = completedCount;
				dataFromList["at"] = attemtps;
				dataFromList["ig"] = isGold;
				levels.Add(dataFromList);
			}
			setMap(Json.ToObject(Json.ToJson(levels, false, false)));

			return null;
		}

		/// <summary>
		/// Returns the id of the first "map" node whose level_from to level_to range, both
		/// inclusive, contains the last level. For example, with a map covering 1 to 20, last level
		/// 15 selects it. Returns 0 when no range matches.
		/// </summary>
		public override int calculateMapId()
		{
			int mapId = 0;
			int lastLevel = getLastLevel(); // p["c"] - ид последнего уровня для игры
			List<XmlNode> maps = XmlDataAdapter.getChildrenOfType(LocalServer.instance.gameXML["maps"], "map");
			List<int> gameConfigMaps = new List<int>();
			foreach (XmlNode map in maps)
			{
				if (lastLevel >= XmlDataAdapter.attrAsInt(map, "level_from") && 
					lastLevel <= XmlDataAdapter.attrAsInt(map, "level_to")) 
				{
					mapId = XmlDataAdapter.attrAsInt(map, "id");
					break;
				}
			}

			return mapId;
		}
        
		/// <summary>
		/// Returns the chest record with "i" equal to id, filling a missing "s" with
		/// CHEST_STATUS_START and a missing "t" with 0. The record comes from a serialised copy, so
		/// these defaults are not saved. Returns null for id -1 or when no chest matches.
		/// </summary>
		public override JsonData getChestDataFromList(int id = -1)
		{
			if (id != -1)
			{
				object chests = getChest();
				JsonData dataFromList = new JsonData();
				List<JsonData> chestList = new List<JsonData>();
				if (chests != null) 
				{
					foreach(JsonData item in Json.ToObject(Json.ToJson(chests, false, false)))
					{
						chestList.Add(item);
					}
				}
				for(int i=0; i<chestList.Count; i++)
				{
					JsonData dataFromListItem = chestList[i];
					int chestId = (int) dataFromListItem["i"];
					if (chestId == id)
					{
						if (!JsonDataAdapter.hasOwnProperty(dataFromListItem, "s"))
						{
							dataFromListItem["s"] = new JsonData();
							dataFromListItem["s"] = CHEST_STATUS_START;
						}
						if (!JsonDataAdapter.hasOwnProperty(dataFromListItem, "t"))
						{
							dataFromListItem["t"] = new JsonData();
							dataFromListItem["t"] = 0;
						}
						return dataFromListItem;
					}
				}
			}
			return null;
		}

		public override void createChest(int id, int stars)
		{
			// Reads chests through LocalServer.instance.progress instead of this instance's
			// getChest, but saves through this instance's setChest.
			var serverResponse = LocalServer.instance.progress.getChest();
			JsonData chests = new JsonData();
			chests.SetJsonType(JsonType.Array);
			if (serverResponse != null) 
			{
				foreach(var data in (JsonData)serverResponse)
				{
					chests.Add(data);
				}
			}
			JsonData insertItem = new JsonData();
			insertItem.SetJsonType(JsonType.Object);
			// Stores the stars argument in "t" and starts the chest at CHEST_STATUS_START.
			insertItem["i"] = new JsonData(id);
			insertItem["t"] = new JsonData(stars);
			insertItem["s"] = new JsonData(CHEST_STATUS_START);
			chests.Add(insertItem);
			JsonData jdata = JsonMapper.ToObject(Json.ToJson(chests, false, false));
			setChest(jdata);
		}

		/// <summary>
		/// Sets the status of chief help entry id. It returns false when either argument is -1 or
		/// the stored entry is already CHIEFSHELP_STATUS_RECEIVED. Otherwise it saves a rebuilt
		/// list with the new or updated entry first and the other ids after it, and returns true.
		/// For example, stored [{i:1,s:0},{i:2,s:1}] updated with id 1, status 1 becomes
		/// [{i:1,s:1},{i:2,s:1}].
		/// </summary>
		public override bool updateChiefshelp(int id = -1, int status = -1)
		{
			if (id != -1 && status != -1)
			{
				JsonData updatedHelp = new JsonData();
				updatedHelp.SetJsonType(JsonType.Array);
				JsonData chiefHelp = getChiefHelp();
				JsonData dataFromList = new JsonData();
				List<JsonData> storedHelp = new List<JsonData>();
				if (chiefHelp != null) 
				{
					foreach(JsonData item in Json.ToObject(Json.ToJson(chiefHelp, false, false)))
					{
						storedHelp.Add(item);
					}
				}
				if (storedHelp.Count > 0) 
				{
					bool isHelpUpdated = false;
					for(int i=0; i<storedHelp.Count; i++)
					{
						if ((int) storedHelp[i]["i"] == id)
						{
							// A received entry cannot be changed; returning here leaves storage
							// untouched.
							if ((int) storedHelp[i]["s"] == CHIEFSHELP_STATUS_RECEIVED)
							{
								return false;
							}
							else
							{
								storedHelp[i]["s"] = status;
								updatedHelp.Add(makeNewHelpData(id, status));
								isHelpUpdated = true;
							}
						}
					}
					if (!isHelpUpdated)
					{
						updatedHelp.Add(makeNewHelpData(id, status));
					}
				} 
				else 
				{
					updatedHelp.Add(makeNewHelpData(id, status));
				}
				// Entries for the target id are skipped here because the fresh entry was already
				// added above.
				foreach (JsonData stored in storedHelp)
				{
					if ((int) stored["i"] != id)
					{
						updatedHelp.Add(stored);
					}
				}
				setChiefHelp(updatedHelp);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a fresh {s, i} object, so the saved list does not reuse nodes from the parsed
		/// copy.
		/// </summary>
		private JsonData makeNewHelpData(int id, int status)
		{
			JsonData dataFromList = new JsonData();
			dataFromList.SetJsonType(JsonType.Object);
			dataFromList["s"] = status;
			dataFromList["i"] = id;
			return dataFromList;
		}

		public override void updateBlockPost(int id)
		{
			setBlockPost(id);
		}

		/// <summary>
		/// Builds a ChiefHelpListResponce whose ch list holds a single entry with the given id and
		/// status.
		/// </summary>
		private ChiefHelpListResponce makeNewChest(int id, int status)
		{
			ChiefHelpListResponce dataFromList = new ChiefHelpListResponce();
			dataFromList.ch = new List<ChiefHelpBodyResponce>();
			ChiefHelpBodyResponce item = new ChiefHelpBodyResponce();
			item.i = id;
			item.s = status;
			dataFromList.ch.Add(item);
			return dataFromList;
		}

		/// <summary>
		/// Sets the status of the first chest with this id that is not yet CHEST_STATUS_RECEIVED,
		/// since received chests are passed over and the search goes on. The whole list is saved,
		/// and true is returned whenever the stored list is non-empty, even if no chest matched.
		/// Returns false for -1 arguments or an empty list.
		/// </summary>
		public override bool updateChest(int id = -1, int status = -1)
		{
			if (id != -1 && status != -1)
			{
				var serverResponse = getChest();
				JsonData newData = new JsonData();
				newData.SetJsonType(JsonType.Array);
				if (serverResponse != null) 
				{
					newData = Json.ToObject(Json.ToJson(serverResponse, false, false));
				}
				
				if (newData.Count > 0) 
				{
					for(int i=0; i<newData.Count; i++)
					{
						JsonData dataFromListItem = newData[i];
						int chestId = (int) dataFromListItem["i"];
						// Every stored chest must have "s", since it is cast before the id is
						// compared.
						int chestStatus = (int) dataFromListItem["s"];
						if (chestId == id)
						{
							if (chestStatus != CHEST_STATUS_RECEIVED)
							{
								newData[i]["s"] = status;
								break;
							}
						}
					}
					setChest(newData);
					return true;
				}
			}
			return false;
		}
	}
}
