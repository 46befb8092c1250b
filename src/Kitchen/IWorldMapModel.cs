/*
 * Defines a world map model with back, module init and refresh, a settable initialized flag, and
 * map update data as string pairs. It also covers reward checks through a bool callback, reward
 * claims with an upgrade config, server building refresh with a completion callback, and a
 * map-stars query.
 */
using Engine;
using System.Collections.Generic;

namespace Kitchen
{
    public interface IWorldMapModel : IWindowModel, IObservable
    {
        void BackPressed();
        void InitModule();
        void RefreshModule();
        bool initialized { get; set; }

        Dictionary<string, string> getMapUpdateData(int mapId);
        void CheckReward(int mapId, System.Action<bool> onCheck);
        void ClaimRewards(int mapId, BuildingUpgradeConfig config);
        void UpdateBuildingsFromServer(int mapId, BuildingUpgradeConfig config, System.Action onUpdateComplete);
        bool NeedAddMapStars();
    }
}
