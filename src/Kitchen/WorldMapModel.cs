/*
 * World map model. It raises init and refresh events that the presenter turns into view calls, and
 * it reads building levels from local progress. CheckReward fetches building income from the
 * server and holds it per map. ClaimRewards later adds that gold to the user and the local server
 * and stores the next claim time. UpdateBuildingsFromServer copies one map's levels into local
 * progress.
 */
using Engine;
using externalLib;
using LitJson;
using Models;
using Net;
using Server;
using System;
using System.Collections.Generic;
using utils;

namespace Kitchen
{
    public class WorldMapModel : IWorldMapModel
    {
        /// <summary>
        /// Field names sent through OnChanged. WorldMapPresenter switches on these two values.
        /// </summary>
        public const string FIELD_INIT_MODULE = "initModule";
        public const string FIELD_REFRESH_MODULE = "refreshModule";

        private readonly IUIManager _uiManager;
        private readonly IServerFacade _serverFacade;
        private readonly IMUser _user;

        /// <summary>
        /// Income answers from CheckReward, keyed by map id and kept until ClaimRewards takes them.
        /// A new check of the same map replaces the older answer.
        /// </summary>
        private readonly Dictionary<int, JsonData> _rewards = new Dictionary<int, JsonData>();

        public Action<string, object, object> OnChanged { get; set; }

        public bool initialized { get; set; }

        public WorldMapModel(IUIManager uiManager, IServerFacade serverFacade, IMUser user)
        {
            _uiManager = uiManager;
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

        public void BackPressed()
        {
            _uiManager.closeWindow(this, null);
        }

        public void InitModule()
        {
            WindowModelHelper.safeCall(OnChanged, FIELD_INIT_MODULE);
        }

        public void RefreshModule()
        {
            WindowModelHelper.safeCall(OnChanged, FIELD_REFRESH_MODULE);
        }

        public Dictionary<string, string> getMapUpdateData(int mapId)
        {
            return LocalServer.instance.progress.getMapUpdateData(mapId);
        }

        // The server accrues the building's income (/b/ar): {"g": gold earned, "t": next claim time}.
        public void CheckReward(int mapId, Action<bool> onCheck)
        {
            // On success the answer is cached for ClaimRewards and onCheck gets true. On error
            // nothing is cached and onCheck gets false.
            _serverFacade.checkBuildingIncome(result =>
            {
                _rewards[mapId] = (JsonData) result;
                onCheck(true);
            }, error => onCheck(false), mapId.ToString());
        }

        public void ClaimRewards(int mapId, BuildingUpgradeConfig config)
        {
            JsonData reward;
            // Without a stored answer for this map nothing is given, so a successful CheckReward
            // must come first.
            if (!_rewards.TryGetValue(mapId, out reward))
            {
                return;
            }
            // Removed before granting, so a second claim gives nothing until the next successful
            // check.
            _rewards.Remove(mapId);
            // The same gold goes to the in-memory user and to the local server's user: "g": 50
            // adds 50 to each.
            _user.gold += JsonDataAdapter.toInt(reward["g"]);
            LocalServer.instance.user.addGold(JsonDataAdapter.toInt(reward["g"]));
            LocalServer.instance.progress.setMapClaimData(mapId, JsonDataAdapter.toInt(reward["t"]));
        }

        public void UpdateBuildingsFromServer(int mapId, BuildingUpgradeConfig config, Action onUpdateComplete)
        {
            updateBuildingsFromServer(_serverFacade, mapId, onUpdateComplete);
        }

        // The server's building levels (/b/gb): {"<mapId>": {"<elementId>": "<level>", ...}, ...}.
        internal static void updateBuildingsFromServer(IServerFacade serverFacade, int mapId, Action onUpdateComplete)
        {
            // Only this map's entry is copied and other maps in the answer are ignored. The entry
            // is written to JSON text and read back to get a string-to-string dictionary.
            serverFacade.getBuildingsUpgrades(result =>
            {
                var buildings = (JsonData) result;
                if (buildings.hasOwnProperty(mapId.ToString()))
                {
                    LocalServer.instance.progress.setMapUpdateData(mapId,
                        Json.ToObject<Dictionary<string, string>>(Json.ToJson(buildings[mapId.ToString()], false, false)));
                }
                // onUpdateComplete runs on success, whether or not the map was present, and also
                // on error, so callers go on either way. It may be null.
                onUpdateComplete?.Invoke();
            }, error => onUpdateComplete?.Invoke());
        }

        // Players from before the map buildings have no map data yet: their stars are added once.
        public bool NeedAddMapStars()
        {
            // True while local progress reports no map update data.
            return !LocalServer.instance.progress.hasMapUpdateData();
        }
    }
}
