/*
 * Declares stored level and map progress: started and last level ids, the current map id, pass
 * stars, chests, chief help, per-map update data, claim times and star counts. updateMap applies a
 * level result to one level id, and massMapUpdate applies it to a range; both return an XmlNode.
 * The whole progress is also exposed as the JsonData progressObject.
 */
using System.Xml;
using System.Collections.Generic;
using kitchenLib;
using utils;
using LitJson;
using Net;
using Purchases;
using Purchases.Validators;
using Kitchen;
using Payments;

namespace Server
{
	public interface ISProgress
    {
	    int getStartedLevel();

        void checkLevelOnBlock(int levelId);

        int calculateStartsCount(XmlNode levelData, int gold);

        void setStartedLevel(int id);

        int getLastLevel();

        int getMapId();

		object getChest();

		void setChest(JsonData map);

		void setMapId(int i);

        /// <summary>
        /// Two overloads: this one takes no value, and the next takes an int.
        /// </summary>
        void setPassLevelStars();

        void setPassLevelStars(int a);

        void setLastLevel(int levelId);

        int getPassLevelStars();

        int calculateMapId();

        JsonData getBonusMap();

        XmlNode updateMap(int levelId, int gold, bool statusLevelPass, int completedCount, int attemtps, bool isGold);

        /// <summary>
        /// Takes a minimum and maximum level id plus the same result fields as updateMap, in the
        /// same order.
        /// </summary>
        XmlNode massMapUpdate(int minLevelId, int maxLevelId, int gold, bool statusLevelPass, int completedCount, int attemtps, bool isGold);

        /// <summary>
        /// Per-map update data is a string-to-string dictionary; getMapUpdateData returns the same
        /// shape for a map id.
        /// </summary>
        XmlNode setMapUpdateData(int mapId, Dictionary<string, string> elementsData);

        void setMapClaimData(int mapId, int claimTime);

        Dictionary<string, string> getMapUpdateData(int mapId);

        void setBonusMap(JsonData levels);

        /// <summary>
        /// Both parameters default to -1, so callers may omit either one.
        /// </summary>
        bool updateChiefshelp(int id = -1, int status = -1);

		JsonData progressObject { get; set; }

        /// <summary>
        /// id defaults to -1 when no chest id is given.
        /// </summary>
        JsonData getChestDataFromList(int id = -1);

        void createChest(int id, int stars);

        void updateBlockPost(int id);

        bool updateChest(int id, int status);

        void setChiefHelp(JsonData map);

        JsonData getChiefHelp();

        void save();

        int getLevelWinCount(int levelId);

        int GetClaimTimestamp(int mapId);

        /// <summary>
        /// Map stars can be read, added and decreased per int map id.
        /// </summary>
        int GetMapStarsCount(int mapId);
        void AddMapStars(int mapId, int starsCount);
        void DecreaseMapStars(int mapId, int count);
        bool hasMapUpdateData();
    }
}
