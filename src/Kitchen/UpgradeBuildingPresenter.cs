/*
 * Passes each upgrade request from the view straight to the model stored in init, unchanged and
 * with no logic of its own, so every rule about stars, prices or claims lives in the model. init
 * must run first, since each call dereferences the model.
 */
using Engine;
using System;
using System.Collections.Generic;

namespace Kitchen
{
    public class UpgradeBuildingPresenter : IUpgradeBuildingPresenter
    {
        private IUpgradeBuildingModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IUpgradeBuildingModel) model;
        }

        public void destroy()
        {
        }

        public void UpdateBuildingsFromServer(int mapId, BuildingUpgradeConfig config, Action onUpdateComplete)
        {
            _model.UpdateBuildingsFromServer(mapId, config, onUpdateComplete);
        }

        public Dictionary<string, string> getMapUpdateData(int mapId)
        {
            return _model.getMapUpdateData(mapId);
        }

        public bool OnBuyClick(int mapId, BuildingElement element, float mainLevel, bool buyForCrystals = false)
        {
            // Returns the model's verdict: false when the map has too few stars for the next
            // level, and in that case no stars are taken.
            return _model.OnBuyClick(mapId, element, mainLevel, buyForCrystals);
        }

        public void SetMainBuildingLevel(int mapId, int id, int level)
        {
            // Writes the level directly with no star check; the star-checked path is OnBuyClick.
            _model.SetMainBuildingLevel(mapId, id, level);
        }

        public int GetElementIncome(int mapId, int elementId, int level)
        {
            return _model.GetElementIncome(mapId, elementId, level);
        }

        public BuildingUpgradePrice GetElementPrice(int mapId, int elementId, int level)
        {
            return _model.GetElementPrice(mapId, elementId, level);
        }

        public int GetClaimTime(int mapId)
        {
            // Seconds left until the claim time, negative once that time has passed.
            return _model.GetClaimTime(mapId);
        }

        public void CheckReward(int mapId, Action<bool> onCheck)
        {
            _model.CheckReward(mapId, onCheck);
        }

        public void CollectBuildingIncome(int reward)
        {
            _model.CollectBuildingIncome(reward);
        }

        public void SetClaimData(int mapId)
        {
            _model.SetClaimData(mapId);
        }

        public int GetMapStarsCount(int mapId)
        {
            return _model.GetMapStarsCount(mapId);
        }
    }
}
