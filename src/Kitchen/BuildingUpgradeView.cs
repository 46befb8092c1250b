/*
 * View of one building's upgrade screen. Start loads the building prefab for the current map,
 * parents it here and initialises it with the presenter's upgrade data. A click on an element asks
 * the presenter for that element's next-level price and opens the upgrade popup, and the upgrade
 * button lets the presenter decide whether the purchase goes through before the element rises a
 * level. The level button toggles the info panel through a timed coroutine guarded by
 * InfoPanelMove, and UpgradeObjectByType returns the scene object for each help type.
 */
using System.Collections;
using app;
using Engine;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    // the view of UpgradeBuildingWindow: one building of the world map, its elements and their upgrades
    public class BuildingUpgradeView : MonoBehaviour, IWindowView
    {
        public enum BuildingUpgradeTutorialHelpType
        {
            LevelBtn,
            LevelInfo,
            DailyIncome,
            InfoPanel,
            PlayBtn,
            UpgradeBtn,
            UpgradeHeader,
            UpgradeInfo,
            UpgradeItem
        }

        /// <summary>
        /// Seconds between a level click and the info panel reaching its new state.
        /// </summary>
        private const float InfoPanelMoveTime = 0.3f;

        [Inject]
        private ILibrary _library;
        [Inject]
        private mapLib.TMapNavigator _mapNavigator;
        [Inject]
        private IUIManager _uiManager;

        /// <summary>
        /// Replaced in Start by the building instance created for the current map.
        /// </summary>
        [SerializeField]
        private BuildingUpgradeConfig _config;
        [SerializeField]
        private Button _levelBtn;
        [SerializeField]
        private GameObject _levelInfo;
        [SerializeField]
        private GameObject _dailyIncome;
        [SerializeField]
        private GameObject _infoPanel;
        [SerializeField]
        private Button _playBtn;
        [SerializeField]
        private GameObject _upgradePopup;
        [SerializeField]
        private Button _upgradeBtn;
        [SerializeField]
        private GameObject _upgradeHeader;
        [SerializeField]
        private GameObject _upgradeInfo;
        [SerializeField]
        private Text _upgradeStarsText;

        private IUpgradeBuildingPresenter _presenter;
        private BuildingElement _selectedElement;

        /// <summary>
        /// Price of the selected element's next level, set on each element click and null before
        /// the first one.
        /// </summary>
        public BuildingUpgradePrice BuildingUpgradePrice { get; private set; }
        public bool InfoPanelOpened { get; private set; }
        /// <summary>
        /// True while the panel coroutine runs; level clicks in that time are ignored.
        /// </summary>
        public bool InfoPanelMove { get; private set; }

        public int StarsCount
        {
            get { return _presenter.GetMapStarsCount(_config.BuildingId); }
        }

        public bool IsUpgradePopupActive
        {
            get { return _upgradePopup.activeSelf; }
        }

        public bool IsDailyIncomeTimerActive
        {
            // A positive claim time means the daily income is still waiting on its timer.
            get { return _presenter.GetClaimTime(_config.BuildingId) > 0; }
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The popup starts hidden. Listeners are added on every call, so running init twice
            // would make each click fire twice.
            _presenter = (IUpgradeBuildingPresenter)presenter;
            _upgradePopup.SetActive(false);
            _levelBtn.onClick.AddListener(OnLevelClick);
            _upgradeBtn.onClick.AddListener(OnUpgradeClick);
            _playBtn.onClick.AddListener(OnPlayClick);
        }

        /// <summary>
        /// Uses _presenter, so init must have run before Unity calls Start.
        /// </summary>
        private void Start()
        {
            // The prefab name is building plus the map id, so map 3 loads building3.
            _config = _library.createMovieClip("building" + _mapNavigator.currentMapId).GetComponent<BuildingUpgradeConfig>();
            _config.transform.SetParent(transform, false);
            _config.Init(_library, _presenter.getMapUpdateData(_config.BuildingId), this);
        }

        public BuildingElement BuildingElement()
        {
            return _selectedElement;
        }

        public void OnElementClick(int elementId)
        {
            _selectedElement = _config[elementId];
            // The price asked for is the level after the current one: an element at level 2 is
            // priced for level 3.
            BuildingUpgradePrice = _presenter.GetElementPrice(_config.BuildingId, elementId, _selectedElement.Level + 1);
            _upgradeStarsText.text = BuildingUpgradePrice.Stars.ToString();
            _upgradePopup.SetActive(true);
        }

        private void OnUpgradeClick()
        {
            // Expects OnElementClick to have chosen an element. The element rises a level only if
            // the presenter reports success; either way its upgrade display and the popup close.
            if (_presenter.OnBuyClick(_config.BuildingId, _selectedElement, _config.GetMainBuildingLevel()))
                _selectedElement.UpdateElement(_selectedElement.Level + 1);
            _selectedElement.CloseElementUpgrade();
            _upgradePopup.SetActive(false);
        }

        // Play goes to the building's location map.
        private void OnPlayClick()
        {
            // Opens the transition screen at WINDOW_5 with menu as its first data argument.
            _uiManager.showWindow(typeof(TransitionScreenWindow), WINDOW_DEPTH.WINDOW_5, null, true).setData("menu", null, null, null);
        }

        private void OnLevelClick()
        {
            // Clicks during a move are dropped, so an open and a close cannot overlap.
            if (!InfoPanelMove)
                StartCoroutine(MoveInfoPanel(!InfoPanelOpened));
        }

        private IEnumerator MoveInfoPanel(bool open)
        {
            InfoPanelMove = true;
            // Opening shows the panel at once so it is visible during the wait; closing hides it
            // only after the wait.
            if (open)
                _infoPanel.SetActive(true);
            yield return new WaitForSeconds(InfoPanelMoveTime);
            _infoPanel.SetActive(open);
            InfoPanelOpened = open;
            InfoPanelMove = false;
        }

        public GameObject UpgradeObjectByType(BuildingUpgradeTutorialHelpType type)
        {
            switch (type)
            {
                case BuildingUpgradeTutorialHelpType.LevelBtn:
                    return _levelBtn.gameObject;
                case BuildingUpgradeTutorialHelpType.LevelInfo:
                    return _levelInfo;
                case BuildingUpgradeTutorialHelpType.DailyIncome:
                    return _dailyIncome;
                case BuildingUpgradeTutorialHelpType.InfoPanel:
                    return _infoPanel;
                case BuildingUpgradeTutorialHelpType.PlayBtn:
                    return _playBtn.gameObject;
                case BuildingUpgradeTutorialHelpType.UpgradeBtn:
                    return _upgradeBtn.gameObject;
                case BuildingUpgradeTutorialHelpType.UpgradeHeader:
                    return _upgradeHeader;
                case BuildingUpgradeTutorialHelpType.UpgradeInfo:
                    return _upgradeInfo;
                // UpgradeItem lands here, as does any value outside the named cases.
                default:
                    return _config.UpgradeItem;
            }
        }
    }
}
