/*
 * Defines a building upgrade model keyed by map id. It refreshes buildings from the server with a
 * completion callback, exposes map update data as string pairs, handles buy clicks and main
 * building levels, and answers element income and price, claim time and map stars.
 */
using Engine;
using System.Collections.Generic;

namespace Kitchen
{
    public interface IUpgradeBuildingModel : IWindowModel, IObservable
    {
        void UpdateBuildingsFromServer (int mapId, BuildingUpgradeConfig config, System.Action onUpdateComplete);
        Dictionary<string, string> getMapUpdateData (int mapId);

        /// <summary>
        /// Returns a bool; buyForCrystals defaults to false when omitted.
        /// </summary>
        bool OnBuyClick(int mapId, BuildingElement element, float mainLevel, bool buyForCrystals = false);
        void SetMainBuildingLevel (int mapId, int id, int level);

        int GetElementIncome(int mapId, int elementId, int level);
        BuildingUpgradePrice GetElementPrice(int mapId, int elementId, int level);

        int GetClaimTime(int mapId);
        /// <summary>
        /// The result arrives through the callback, not as a return value.
        /// </summary>
        void CheckReward(int mapId, System.Action<bool> onCheck);
        void CollectBuildingIncome(int reward);
        void SetClaimData(int mapId);
        int GetMapStarsCount(int mapId);
    }
}
