/*
 * Links the world map view and model. The model's init and refresh events become view calls. The
 * view's requests for map data, income checks, claims and server updates pass straight to the
 * model. InitializedSuccessfully marks the model initialized, and destroy removes the event
 * handler added in init.
 */
using Engine;
using System;
using System.Collections.Generic;

namespace Kitchen
{
    public class WorldMapPresenter : IWorldMapPresenter
    {
        private IWorldMapModel _model;
        private IWorldMapView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IWorldMapModel) model;
            _view = (IWorldMapView) view;
            _model.OnChanged += onModelChanged;
        }

        private void onModelChanged(string field, object oldValue, object newValue)
        {
            // Any other field name is ignored.
            switch (field)
            {
                case WorldMapModel.FIELD_INIT_MODULE:
                    _view.InitModule();
                    break;
                case WorldMapModel.FIELD_REFRESH_MODULE:
                    _view.RefreshModule();
                    break;
            }
        }

        public void destroy()
        {
            // Undoes the subscription from init. Without it, the model's delegate keeps a
            // reference to this presenter after the window is gone.
            _model.OnChanged -= onModelChanged;
        }

        public void BackPressed()
        {
            _model.BackPressed();
        }

        public Dictionary<string, string> getMapUpdateData(int mapId)
        {
            return _model.getMapUpdateData(mapId);
        }

        public void CheckReward(int mapId, Action<bool> onCheck)
        {
            _model.CheckReward(mapId, onCheck);
        }

        public void ClaimRewards(int mapId, BuildingUpgradeConfig config)
        {
            _model.ClaimRewards(mapId, config);
        }

        public void UpdateBuildingsFromServer(int mapId, BuildingUpgradeConfig config, Action onUpdateComplete)
        {
            _model.UpdateBuildingsFromServer(mapId, config, onUpdateComplete);
        }

        /// <summary>
        /// Only sets the model's flag; nothing in this class reads it.
        /// </summary>
        public void InitializedSuccessfully()
        {
            _model.initialized = true;
        }

        public bool NeedAddMapStars()
        {
            return _model.NeedAddMapStars();
        }
    }
}
