/*
 * Shows the world map as a horizontal scroll view with one building holder per map slot, and sends
 * user actions to an IWorldMapPresenter. init must supply the presenter before InitModule runs,
 * because InitModule reads per-map data and star status from it. InitModule creates the holders
 * through a transient Zenject binding, builds the top panel and scrolls the content to the
 * furthest enabled map. After that, world-map progress events from SyncProgressManager and calls
 * to RefreshModule keep the holders and the scroll position current. ClaimRewards and CheckReward
 * forward to the presenter, and ClaimRewards also starts the reward, quest and timer updates.
 */
using Engine;
using Engine.Bindings;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{   
    public partial class WorldMapView : MonoBehaviour, IWorldMapView, ISourceProvider
    {
        [Inject] 
        private app.ILibrary _library;
        [Inject]
        private readonly DiContainer _container;
        [Inject]
        private readonly IUIManager _uiManager;
        [Inject]
        private readonly mapLib.TMapNavigator _mapNavigator;
        [SerializeField]
        private Transform _topPanelContainer;
        [SerializeField]
        private MapBuildingHolder _buildingPrefab;
        /// <summary>
        /// Each scene slot holds one map building. The array length sets how many holders
        /// InitModule creates, and a slot's index is the building id passed to Init and the index
        /// that FocusOnBuild and updateContentPos look up.
        /// </summary>
        [SerializeField]
        private MapBuildingScaleHelper[] _mapBuildingsContainers;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private RectTransform _content;

        /// <summary>
        /// Stays null until InitModule fills it, so getMapBuildingById and RefreshModule must only
        /// be called after InitModule.
        /// </summary>
        private MapBuildingHolder[] _buildings;
        private TUpPanel _upPanel;
        private IWorldMapPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// Returns the first holder whose BuildingId matches, or null when none does.
        /// </summary>
        public MapBuildingHolder getMapBuildingById(int buildingId)
        {
            MapBuildingHolder building = null;
            for (int i = 0; i < _buildings.Length; i++)
            {
                MapBuildingHolder holder = _buildings[i];
                if (holder.BuildingId == buildingId)
                {
                    building = holder;
                    break;
                }
            }
            return building;
        }

        /// <summary>
        /// Returns the first holder whose income button is available, or null when none is,
        /// including before InitModule has created any.
        /// </summary>
        public MapBuildingHolder getMapBuildingWithMoney()
        {
            if (_buildings == null)
                return null;
            MapBuildingHolder building = null;
            for (int i = 0; i < _buildings.Length; i++)
            {
                MapBuildingHolder holder = _buildings[i];
                if (holder.IsIncomemeBtnAvailable)
                {
                    building = holder;
                    break;
                }
            }
            return building;
        }

        void Start() 
        {
            // This is a global Unity input setting, and nothing here turns it back on.
            Input.multiTouchEnabled = false;
            // The event is static, so OnDestroy removes this handler to stop callbacks reaching a
            // destroyed view.
            Server.SyncProgressManager.onProgressUiUpdate += onProgressUiUpdate;
        }

        private void onProgressUiUpdate(Server.ProgressUpdateType type)
        {
            // Every other progress update type is ignored.
            if (type == Server.ProgressUpdateType.WorldMap)
            {
                updateContentPos();
                CheckForOldUserStars();
            }
        }

        private void updateContentPos()
        {
            // Forces layout to be rebuilt first, so the transform positions read below match the
            // current layout.
            Canvas.ForceUpdateCanvases();
            float posX = _scrollRect.transform.InverseTransformPoint(_content.position).x;
            // Both x values are measured in the scroll rect's local space, and the result is
            // content x minus slot x plus a fixed 350. For example, content at 0 and the max
            // enabled slot at 1200 give an anchored x of -850.
            posX = posX - _scrollRect.transform.InverseTransformPoint(_mapBuildingsContainers[_mapNavigator.maxEnabledMap].transform.position).x + 350;
            _content.anchoredPosition = new UnityEngine.Vector2(posX, _content.anchoredPosition.y);
        }

        /// <summary>
        /// The presenter is cast to IWorldMapPresenter, so the cast throws if another
        /// IWindowPresenter is passed.
        /// </summary>
        public void init(IWindowPresenter presenter)
        {
            _presenter = (IWorldMapPresenter)presenter;
        }

        /// <summary>
        /// Uses the same arithmetic as updateContentPos, but for the slot at index buildingId. For
        /// example, content at 100 and the slot at 900 give an anchored x of -450, with y
        /// unchanged.
        /// </summary>
        public void FocusOnBuild(int buildingId)
        {
            Vector2 contentPos = _scrollRect.transform.InverseTransformPoint(_content.position);
            float contentPositionToNullInContentSpace = contentPos.x;

            Vector2 buildingPosOnContent = _scrollRect.transform.InverseTransformPoint(_mapBuildingsContainers[buildingId].transform.position);
            float buildingPositionToNullInContentSpace = buildingPosOnContent.x;

            Vector2 offset = new Vector2(contentPositionToNullInContentSpace - buildingPositionToNullInContentSpace + 350, _content.anchoredPosition.y);
            _content.anchoredPosition = offset;
        }

        public void InitModule()
        {
            // A transient binding makes every Resolve below create a new prefab instance.
            // OnDestroy removes the binding.
            _container.Bind<MapBuildingHolder>().FromComponentInNewPrefab(_buildingPrefab).AsTransient();

            // Runs before the holders are built. CheckForOldUserStars needs the presenter, so init
            // must already have been called.
            SetTopPanel();
            CheckForOldUserStars();

            _buildings = new MapBuildingHolder[_mapBuildingsContainers.Length];
            for (int i = 0; i < _buildings.Length; i++)
            {
                MapBuildingHolder building = _container.Resolve<MapBuildingHolder>();
                // SetParent keeps the world transform, so scale and position are reset to place
                // the holder at its slot's origin.
                building.transform.SetParent(_mapBuildingsContainers[i].transform);
                building.transform.localScale = Vector3.one;
                building.transform.localPosition = Vector3.zero;
                _buildings[i] = building;
                // The timer passed to Init is the claim timestamp minus the server time, in whole
                // seconds. For example, a claim at 5000 against a server time of 4400 gives 600,
                // and a claim time already in the past gives a negative value.
                _buildings[i].Init(_library,
                    i,
                    _presenter.getMapUpdateData(i),
                    (int)(Engine.Utils.UnixTimeStampToDateTime(Server.LocalServer.instance.progress.GetClaimTimestamp(i)) - Engine.Utils.UnixTimeStampToDateTime(app.Game.instance.serverTime)).TotalSeconds,
                    this,
                    _mapBuildingsContainers[i].BuildingScale);
            }

            // The presenter is told only after every holder exists. Scrolling comes last so that
            // it measures the finished layout.
            _presenter.InitializedSuccessfully();
            updateContentPos();
        }

        public void RefreshModule()
        {
            // Reuses the existing holders and recomputes the same seconds-until-claim value that
            // InitModule computes.
            for (int i = 0; i < _buildings.Length; i++)
            {
                _buildings[i].RefreshInit(_library,
                    _presenter.getMapUpdateData(i),
                    (int)(Engine.Utils.UnixTimeStampToDateTime(Server.LocalServer.instance.progress.GetClaimTimestamp(i)) - Engine.Utils.UnixTimeStampToDateTime(app.Game.instance.serverTime)).TotalSeconds);
            }
        }

        public void UpdateBuildingsFromServer(int mapId, BuildingUpgradeConfig config, Action onUpdateComplete)
        {
            _presenter.UpdateBuildingsFromServer(mapId, config, onUpdateComplete);
        }

        private void SetTopPanel()
        {
            // Loads the top panel from the library and adds it under the container. Its back
            // button goes to the presenter's BackPressed.
            Transform topPanelInstance = _library.createMovieClip("topPanel");
            utils.UnityAdapter.addChild(_topPanelContainer, topPanelInstance, true);
            _upPanel = topPanelInstance.GetComponent<TUpPanel>();
            _upPanel.InitPanel(false, null);
            _upPanel.BtBack.onClick.AddListener(OnBackButtonClick);
        }

        private void OnBackButtonClick()
        {
            _presenter.BackPressed();
        }

        public void ClaimRewards(int mapId, BuildingUpgradeConfig config, MapBuildingHolder holder)
        {
            // The presenter claims first, then a gold animation starts at the holder's income
            // button. After that come the daily income quest step, a rewardAnimations change
            // notice and a completed-quest check.
            _presenter.ClaimRewards(mapId, config);
            app.Game.instance.user.UpdateRewardAnimations(new Animations.RewardAnimationStruct(){ RewardType = Animations.RewardAnimationType.Gold, From = holder.IncomeBtn.transform.position }, false);
            Models.QuestsManager.Instance.UpdateQuest(new Models.QuestUpdateData(){QuestName = QuestName.dailyIncome, QuestCount = 1});
            Engine.WindowModelHelper.safeCall(app.Game.instance.user.OnChanged, "rewardAnimations", null, null);
            Models.QuestsManager.Instance.CheckCompletedQuests(null);
            // The claim timestamp is read after the presenter's claim call, so the holder's timer
            // uses whatever value the progress holds at that point.
            holder.UpdateClaimTimer((int)(Engine.Utils.UnixTimeStampToDateTime(Server.LocalServer.instance.progress.GetClaimTimestamp(mapId)) - Engine.Utils.UnixTimeStampToDateTime(app.Game.instance.serverTime)).TotalSeconds);
        }

        public void CheckReward(int mapId, Action<bool> onCheck)
        {
            _presenter.CheckReward(mapId, onCheck);
        }

        private void CheckForOldUserStars()
        {
            // Stars are added only when the presenter asks for them, one AddMapStars call for each
            // threshold reached. For example, level 50 passes 1, 15 and 45, so maps 0, 1 and 2 get
            // 32, 144 and 144.
            if(!_presenter.NeedAddMapStars())
                return;
            if (app.Game.instance.user.level >= 1)
                Server.LocalServer.instance.progress.AddMapStars(0, 32);
            if (app.Game.instance.user.level >= 15)
                Server.LocalServer.instance.progress.AddMapStars(1, 144);
            if (app.Game.instance.user.level >= 45)
                Server.LocalServer.instance.progress.AddMapStars(2, 144);
            if (app.Game.instance.user.level >= 75)
                Server.LocalServer.instance.progress.AddMapStars(3, 144);
            if (app.Game.instance.user.level >= 105)
                Server.LocalServer.instance.progress.AddMapStars(4, 144);
            if (app.Game.instance.user.level >= 135)
                Server.LocalServer.instance.progress.AddMapStars(5, 144);   
        }

        void OnDestroy()
        {
            // Removes the binding made in InitModule and the progress handler added in Start.
            _container.Unbind<MapBuildingHolder>();
            Server.SyncProgressManager.onProgressUiUpdate -= onProgressUiUpdate;
        }
    }
}
