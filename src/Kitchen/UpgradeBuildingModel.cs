/*
 * Serves the building upgrade window from three sources: map progress held on the local server,
 * building values from the game's buildings XML, and server calls. A purchase checks the stars
 * earned on the map against the next level's price. If there are enough, it takes the stars,
 * records the new level locally and sends it to the server without handling the answer. Income is
 * handled by asking the server whether gold is waiting, adding a reward to the user's gold, and
 * storing the current server time as the claim time.
 */
using app;
using Engine;
using LitJson;
using Models;
using Net;
using Server;
using System;
using System.Collections.Generic;
using utils;

namespace Kitchen
{
    public class UpgradeBuildingModel : IUpgradeBuildingModel
    {
        private readonly IServerFacade _serverFacade;
        private readonly IMUser _user;

        public Action<string, object, object> OnChanged { get; set; }

        public UpgradeBuildingModel(IServerFacade serverFacade, IMUser user)
        {
            _serverFacade = serverFacade;
            _user = user;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
        }

        public void UpdateBuildingsFromServer(int mapId, BuildingUpgradeConfig config, Action onUpdateComplete)
        {
            WorldMapModel.updateBuildingsFromServer(_serverFacade, mapId, onUpdateComplete);
        }

        public Dictionary<string, string> getMapUpdateData(int mapId)
        {
            return LocalServer.instance.progress.getMapUpdateData(mapId);
        }

        // An element goes up one level for the stars of its next level, earned on the building's map.
        public bool OnBuyClick(int mapId, BuildingElement element, float mainLevel, bool buyForCrystals = false)
        {
            // Example: an element at level 2 is priced at level 3's stars; with 10 stars on the
            // map and a price of 12, the method returns false and nothing changes.
            int level = element.Level + 1;
            int stars = GetElementPrice(mapId, element.ElementId, level).Stars;
            if (GetMapStarsCount(mapId) < stars)
            {
                return false;
            }
            LocalServer.instance.progress.DecreaseMapStars(mapId, stars);
            SetMainBuildingLevel(mapId, element.ElementId, level);
            return true;
        }

        public void SetMainBuildingLevel(int mapId, int id, int level)
        {
            LocalServer.instance.progress.setMapUpdateData(mapId, new Dictionary<string, string> { { id.ToString(), level.ToString() } });
            // Both server callbacks are empty, so the local level stays set whatever the server
            // answers.
            _serverFacade.setBuildingUpgrade(result => { }, error => { }, mapId.ToString(), id.ToString(), level);
        }

        public int GetElementIncome(int mapId, int elementId, int level)
        {
            return Game.instance.buildingsXml.getElementValue(mapId, elementId, "income", level);
        }

        public BuildingUpgradePrice GetElementPrice(int mapId, int elementId, int level)
        {
            return new BuildingUpgradePrice { Stars = Game.instance.buildingsXml.getElementValue(mapId, elementId, "stars", level) };
        }

        // Seconds until the building's income can be claimed.
        public int GetClaimTime(int mapId)
        {
            // Negative once the claim timestamp has passed; for example, a stamp of 1000 at server
            // time 1200 gives -200.
            return LocalServer.instance.progress.GetClaimTimestamp(mapId) - Game.instance.serverTime;
        }

        public void CheckReward(int mapId, Action<bool> onCheck)
        {
            // Reports true only when the server's g value is above zero; any error reports false.
            _serverFacade.checkBuildingIncome(result => onCheck(JsonDataAdapter.toInt(((JsonData) result)["g"]) > 0), error => onCheck(false), mapId.ToString());
        }

        public void CollectBuildingIncome(int reward)
        {
            _user.gold += reward;
        }

        public void SetClaimData(int mapId)
        {
            LocalServer.instance.progress.setMapClaimData(mapId, Game.instance.serverTime);
        }

        public int GetMapStarsCount(int mapId)
        {
            return LocalServer.instance.progress.GetMapStarsCount(mapId);
        }
    }
}
