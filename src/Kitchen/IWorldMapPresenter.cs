/*
 * Defines a presenter that shares the world map model's back, map data, reward check, claim,
 * server update and stars members, and adds an initialization notice.
 */
using Engine;
using System.Collections.Generic;

namespace Kitchen
{
    public interface IWorldMapPresenter : IWindowPresenter
    {
        void BackPressed();
        Dictionary<string, string> getMapUpdateData(int mapId);
        void CheckReward(int mapId, System.Action<bool> onCheck);
        void ClaimRewards(int mapId, BuildingUpgradeConfig config);
        void UpdateBuildingsFromServer(int mapId, BuildingUpgradeConfig config, System.Action onUpdateComplete);
        void InitializedSuccessfully();
        bool NeedAddMapStars();

    }
}
