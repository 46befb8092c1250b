/*
 * Unity view for the start-level window. Start binds transient factories for booster, friend and
 * reward item prefabs, reads the model through the presenter set in init, and picks the hard or
 * usual layout. It then shows either the bonus-level rewards panel or the achievements panel, with
 * the friends list only for logged-in, non-bonus levels. Buttons forward to the presenter, and the
 * scroll arrows tween list contents by one measured item size. OnDestroy removes the three
 * bindings and stops the last scroll tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using analytics;

using app;

using DigitalRuby.Tween;

using Engine;
using Engine.Bindings;
using Engine.Localization;

using itemsLib;

using Models;
using Server;

using mapLib;

using UnityEngine; using Debug = UnityEngine.Debug; using UnityEngine.UI;

using Xmls;

using Zenject;

namespace Kitchen
{
    public class StartLevelView : MonoBehaviour, IWindowView, ISourceProvider
    {
        /// <summary>
        /// Hint texts use the keys START_WND_GIRL_TEXT_1 through START_WND_GIRL_TEXT_4.
        /// </summary>
        private const int HINTS_AMOUNT = 4;

        /// <summary>
        /// SetStartWindowView activates exactly one of these two layout holders and deactivates the
        /// other.
        /// </summary>
        [SerializeField]
        private StartWindowData _hardWindowData;
        [SerializeField]
        private StartWindowData _usualWindowData;
        /// <summary>
        /// Every image in this list receives the chosen layout's background sprite.
        /// </summary>
        [SerializeField]
        private List<Image> _spritesToUpdate;

        /// <summary>
        /// Seconds each hint text stays before the coroutine advances.
        /// </summary>
        private float _hintTimeout = 5f;

        [SerializeField]
        private GameObject _key;

        [SerializeField]
        private GameObject _friendsScrollContent;
        [SerializeField]
        private GameObject _boostsScrollContent;
        /// <summary>
        /// One content object per reward tier. initRewardsPanel indexes entries 0 to 2 here and in
        /// both arrow-button arrays, so each array needs at least three.
        /// </summary>
        [SerializeField]
        private GameObject[] _rewardsScrollContent;

        [SerializeField]
        private GameObject _friendItemPrefab;
        [SerializeField]
        private GameObject _boosterItemPrefab;
        [SerializeField]
        private GameObject _rewardItemPrefab;

        [SerializeField]
        private GameObject _noConnection;
        [SerializeField]
        private GameObject _connection;
        [SerializeField]
        private GameObject _bonusLevel;
        [SerializeField] private GameObject _achievementsPanel;

        [SerializeField] private GameObject _chef;
        private Text _chiefBubbleText;
        private Coroutine _hideHintCoroutine;

        [SerializeField]
        private Button[] _leftButtons;
        [SerializeField]
        private Button[] _rightButtons;

        [SerializeField] private Button _upgradeButton;
        [SerializeField] private Button _connectionButton;

        public Button buttonPlay;


        private StartLevelPresenter _presenter;
        private StartLevelModel _model;
        private StartKitchenData _startKitchenData;

        /// <summary>
        /// Only the most recent scroll tween is kept; starting a new scroll replaces this
        /// reference.
        /// </summary>
        private Vector2Tween _scrollTween;

        [Inject] private DiContainer _container;

        [Inject] private readonly GameXmlWrapper _gameXml;
        [Inject] private readonly ILocalization _localization;
        [Inject] private readonly TMapNavigator _mapNavigator;
        [Inject] private readonly IMUser _user;
        [Inject] private readonly Social.ISocialManager _socManager;
        [Inject] private readonly ShopXmlWrapper _shopXmlWrapper;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        [Serializable]
        public struct StartWindowData
        {
            public GameObject WindowDataHolder;
            public Sprite WindowBgSprite;
        }

        /// <summary>
        /// init must run before Start, because Start reads the model through _presenter.
        /// </summary>
        public void init(IWindowPresenter presenter)
        {
            _presenter = (StartLevelPresenter) presenter;
        }

        private List<GameObject> _friendItems;
        private List<BoosterItemView> _boosterItems;
        private List<LevelRewardItemView> _levelRewardItems;

        /// <summary>
        /// Zero means not yet measured. The first created item sets the size, and the scroll
        /// buttons step by it.
        /// </summary>
        private float _friendItemHeight;
        private float _recipeItemHeight;
        private float _rewardItemWidth;

        private StartWindowData _currentWindowData;

        void Start()
        {
            // Transient bindings make each Resolve instantiate a fresh prefab copy. The booster
            // binding carries the id "boost", so it is resolved with ResolveId and removed with
            // UnbindId.
            _container.Bind<BoosterItemView>().WithId("boost").FromComponentInNewPrefab(_boosterItemPrefab).AsTransient();
            _container.Bind<FriendItemView>().FromComponentInNewPrefab(_friendItemPrefab).AsTransient();
            _container.Bind<RewardItemView>().FromComponentInNewPrefab(_rewardItemPrefab).AsTransient();

            _model = (StartLevelModel) _presenter.model;
            _startKitchenData = _model.startKitchenData;


            // Builds the booster list and picks the layout before the panels below are toggled.
            SetStartWindowView();

            _bonusLevel.SetActive(_startKitchenData.location.isBonusLevel);
            _achievementsPanel.SetActive(!_startKitchenData.location.isBonusLevel);

            // The friends panel needs a non-bonus level and a logged-in user, and _noConnection
            // shows exactly when it does not.
            _connection.SetActive(!_bonusLevel.activeSelf && _socManager.isLoggedIn);
            _noConnection.SetActive(!_connection.activeSelf);

            if (_connection.activeSelf)
            {
                initFriendsPanel();
            }
            if (_bonusLevel.activeSelf)
            {
                initRewardsPanel();
            }

            // The chef is shown only when the user can afford the upgrade, but the hint coroutine
            // starts whenever an upgrade exists.
            if (_shopXmlWrapper.IsUpgradeAvailable(_mapNavigator.currentMapId))
            {
                _chef.SetActive(_shopXmlWrapper.EnoughMoneyForUpgrade(_user.money, _user.gold, _mapNavigator.currentMapId));
                _chiefBubbleText = _chef.transform.GetComponentInChildren<Text>();
                _hideHintCoroutine = StartCoroutine(changeHintText());
            }

            // Both buttons stay disabled until the user's maxOpenLevelId reaches 2.
            _upgradeButton.interactable = _user.maxOpenLevelId >= 2;
            _connectionButton.interactable = _user.maxOpenLevelId >= 2;
            
        }

        private void SetStartWindowView()
        {
            initBoosts(_model.getBoosters());

            if (_startKitchenData.location.location.isLevelHard)
            {
                _currentWindowData = _hardWindowData;
                _currentWindowData.WindowDataHolder.SetActive(true);
                _usualWindowData.WindowDataHolder.SetActive(false);
            }
            else
            {
                _currentWindowData = _usualWindowData;
                _currentWindowData.WindowDataHolder.SetActive(true);
                _hardWindowData.WindowDataHolder.SetActive(false);
            }

            for (int i = 0; i < _spritesToUpdate.Count; i++)
            {
                _spritesToUpdate[i].sprite = _currentWindowData.WindowBgSprite;
            }

            // The key is hidden only when the location already has all 3 stars.
            _key.gameObject.SetActive(!(_startKitchenData.location.getStars() == 3));
        }


        /// <summary>
        /// Reverses the three bindings made in Start. DoNotModify stops the tween without moving
        /// the content any further.
        /// </summary>
        public void OnDestroy()
        {
            _container.Unbind<FriendItemView>();
            _container.UnbindId<BoosterItemView>("boost");
            _container.Unbind<RewardItemView>();

            if (_scrollTween != null)
            {
                _scrollTween.Stop(TweenStopBehavior.DoNotModify);
            }
            _scrollTween = null;
        }

        /// <summary>
        /// Lets bindings look up the location or the model by name; any other name yields null.
        /// </summary>
        public object getSource(string name)
        {
            if (name == "TLocation") return _startKitchenData.location;
            if (name == "StartLevelModel") return _model;
            return null;
        }

        /// <summary>
        /// Trace: index 1 through 4 each show their text for 5 seconds. On the fifth pass index
        /// becomes 5, is reset to 0 and the text stays, so text 4 remains for 10 seconds before the
        /// cycle restarts at 1.
        /// </summary>
        private IEnumerator changeHintText()
        {
            var index = 0;

            while (true)
            {
                if (++index <= HINTS_AMOUNT)
                {
                    _chiefBubbleText.text = app.Game.instance.getText("START_WND_GIRL_TEXT_" + index);
                }
                else
                {
                    index = 0;
                }

                yield return new WaitForSeconds(_hintTimeout);
            }
        }

        /// <summary>
        /// The hint coroutine is stopped before the presenter closes the window.
        /// </summary>
        public void closePressed()
        {
            if (_hideHintCoroutine != null)
            {
                StopCoroutine(_hideHintCoroutine);
                _hideHintCoroutine = null;
            }
            _presenter.closePressed();
        }
        public void playPressed()
        {
            _presenter.playPressed(getSelectedBoosters());
        }
        public void shopPressed()
        {
            analytics.DevToDevController.instance.customEvent("ButtonClickUpgrade", null);
            _presenter.shopPressed();
        }
        public void invitePressed()
        {
            _presenter.invitePressed();
        }

        /// <summary>
        /// Lowers the content's local y by one item height, spacing included.
        /// </summary>
        public void friendTopScrollPressed()
        {
            float newY = _friendsScrollContent.transform.localPosition.y - _friendItemHeight;
            TweenScroll(_friendsScrollContent, newY);
        }
        public void friendDownScrollPressed()
        {
            float newY = _friendsScrollContent.transform.localPosition.y + _friendItemHeight;
            TweenScroll(_friendsScrollContent, newY);
        }

        /// <summary>
        /// Moves the content right by one reward width; the right arrow below subtracts the same
        /// width.
        /// </summary>
        public void rewardsLeftScrollPressed(int index)
        {
            float newX = _rewardsScrollContent[index].transform.localPosition.x + _rewardItemWidth;
            TweenScroll(_rewardsScrollContent[index], 0f, newX);
        }
        public void rewardsRightScrollPressed(int index)
        {
            float newX = _rewardsScrollContent[index].transform.localPosition.x - _rewardItemWidth;
            TweenScroll(_rewardsScrollContent[index], 0f, newX);
        }

        public void connectPressed()
        {
            _presenter.connectPressed();
        }

        /// <summary>
        /// When newX is left as NaN, this is a vertical scroll to newY that keeps x. When newX is
        /// given, newY is ignored and y is kept. Either way the move lasts 1 second with quadratic
        /// ease-out and writes localPosition on every step.
        /// </summary>
        private void TweenScroll(GameObject scrollContent, float newY, float newX = float.NaN)
        {

            var oldPos = (Vector2)scrollContent.transform.localPosition;
            var newPos = float.IsNaN(newX) ? new Vector2(oldPos.x, newY) : new Vector2(newX, oldPos.y);
            _scrollTween = scrollContent.gameObject.Tween("MoveScroll", oldPos, newPos, 1f,
                TweenScaleFunctions.QuadraticEaseOut,
                t =>
                {
                    scrollContent.transform.localPosition = t.CurrentValue;
                },
                t =>
                {
                });
        }

		/// <summary>
		/// Returns null when the panel lacks that booster. Otherwise it raises the user's own item
		/// count by one through the ItemData wrapper, refreshes the view's count and returns the
		/// booster's object.
		/// </summary>
		public GameObject SetTutorialBooster(int tutorialBooster)
		{
		    var booster = _boosterItems.Find(x => x.itemDat.code == tutorialBooster);
		    if (booster == null)
		    {
		        return null;
		    }

            var mUserItem = _user.items.find(tutorialBooster);
		    var bItemData = new ItemData(_gameXml.getBoosterItem(tutorialBooster), _localization, "pack")
		    {
		        item = mUserItem
		    };

			// bItemData.item is the user's item object found above, so this increment changes the
			// user's count.
			bItemData.item.count += 1;
			var serverItems = new SItem();
			serverItems.updateItemQty(tutorialBooster.ToString (), 1);

            booster.updateItemCount();

            return booster.gameObject;
		}
       

	    /// <summary>
	    /// Reports the checked state of the first booster view with that code, or false when none
	    /// matches.
	    /// </summary>
	    public bool IsBoosterSelected(int tutorialBooster)
	    {
            var result = false;

            for (int i = 0; i < _boosterItems.Count; i++)
            {
                var boosterView = _boosterItems[i];
                if (boosterView.itemDat.code == tutorialBooster)
                {
                     result = boosterView.isChecked;
                    break;
                }
            }            
	        return result;
	    }

        private void initBoosts(List<XmlNode> boosters)
        {
            _boosterItems = new List<BoosterItemView>();
            for (var i = 0; i < boosters.Count; i++)
            {
                var comp = _container.ResolveId<BoosterItemView>("boost");
                comp.transform.SetParent(_boostsScrollContent.transform);
                // Boosters are shown at 70% scale inside the scroll content, in the order
                // getBoosters returned.
                comp.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                comp.setData(boosters[i]);
                _boosterItems.Add(comp);
            }
        }

        private XmlNode[] getSelectedBoosters()
        {
            return getSelectedItems(_boosterItems);
        }

        /// <summary>
        /// Collects xmlData of the checked views in panel order, giving an empty array when none is
        /// checked.
        /// </summary>
        private XmlNode[] getSelectedItems(List<BoosterItemView> items)
        {
            var result = new List<XmlNode>();
            for (var i = 0; i < items.Count; i++)
            {
                if (items[i].isChecked) result.Add(items[i].xmlData);
            }

            return result.ToArray();
        }

        private void initFriendsPanel()
        {
            var friendsData = _presenter.getFriendsData();

            _friendItems = new List<GameObject>();
            for (var i = 0; i < friendsData.Count; i++)
            {
                // Resolve yields the component; its gameObject is kept, and the component is
                // fetched again below to fill it.
                var comp = _container.Resolve<FriendItemView>().gameObject;

                comp.transform.SetParent(_friendsScrollContent.transform);
                comp.transform.localScale = new Vector3(1f, 1f, 1f);

                var friendItem = comp.GetComponent<FriendItemView>();

                friendItem.setData(friendsData[i]);
                // The displayed rank is 1-based.
                friendItem.orderText.text = (i + 1).ToString();
                friendItem.OnClick = challengeFriend;

                // Measured once: item height plus the layout group's spacing, so 80 plus 10 gives
                // a step of 90.
                if (_friendItemHeight == 0.0f)
                {
                    var rect = comp.GetComponent<RectTransform>();
                    _friendItemHeight = rect.rect.height + _friendsScrollContent.GetComponent<VerticalLayoutGroup>().spacing;
                }

                _friendItems.Add(comp);
            }
        }

        private void challengeFriend(string uid)
        {
            _presenter.challengeFriendPressed(uid);
        }

        /// <summary>
        /// Tiers j = 0, 1 and 2 map to getRewards(j), that is bonus1 to bonus3, and to content,
        /// left and right buttons at index j.
        /// </summary>
        private void initRewardsPanel()
        {
            var rewardsCount = 3;
            for (var j = 0; j < rewardsCount; j++)
            {
                var list = _presenter.model.getRewards(j);

                for (var i = 0; i < list.Count; i++)
                {
                    var comp = _container.Resolve<RewardItemView>();
                    comp.transform.SetParent(_rewardsScrollContent[j].transform);
                    comp.transform.localScale = new Vector3(1f, 1f, 1f);

                    comp.setData(list[i]);

                    // The width is measured once from the first reward created in any tier and
                    // then used for every tier's arrows.
                    if (_rewardItemWidth == 0.0f)
                    {
                        var rect = comp.GetComponent<RectTransform>();
                        _rewardItemWidth = rect.rect.width + _rewardsScrollContent[j].GetComponent<HorizontalLayoutGroup>().spacing;
                    }
                }

                // Arrows appear only when a tier holds more than three rewards: 4 shows them and 3
                // hides them.
                _leftButtons[j].gameObject.SetActive(list.Count > rewardsCount);
                _rightButtons[j].gameObject.SetActive(list.Count > rewardsCount);
            }
        }
    }
}
