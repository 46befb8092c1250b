/*
 * Builds the end-of-level results window and keeps it running until it is closed. Start reads the
 * kitchen result and start data from the presenter's model, registers prefab bindings in the
 * container and works out the star count from the gold earned. That star count then sets the
 * window style, rewards, star icons, win particles and statistics. A deferred coroutine measures
 * the friends list for scrolling, and Update keeps the scroll buttons in step with the content
 * position each frame. Button handlers pass on to FinishLevelPresenter. OnDestroy removes the
 * bindings that Start added.
 */
using System.Collections;
using System.Collections.Generic;
using Kitchen;
using Models;
using mapLib;
using app;
using ui;
using kitchenLib;
using DigitalRuby.Tween;
using Engine;
using Engine.Bindings;
using Zenject;
using UI.Header;
using utils;
using sound;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Kitchen
{
    public class FinishLevelView : MonoBehaviour, IWindowView, ISourceProvider
    {
        [Inject] private ILog _log = null;
        [Inject] private DiContainer _container;
        [Inject] private readonly TSounds _tSounds;
        [Inject] private readonly IMUser _user;
        [Inject] private readonly IUIManager _uiManager;

        [SerializeField] private UnityEngine.UI.Text _earnMoneyCount;
        [SerializeField] private GameObject _earnKeysHolder;
        [SerializeField] private UnityEngine.UI.Text _nextButtonText;
        [SerializeField] private GameObject _shareToggle;
        public GameObject CloseBtn;
        public GameObject StarsContainer;

        [SerializeField] private UnityEngine.UI.Button _friendTopScrollButton;
        [SerializeField] private UnityEngine.UI.Button _friendDownScrollButton;

        [SerializeField] private UnityEngine.UI.Image _starIconActive1;
        [SerializeField] private UnityEngine.UI.Image _starIconActive2;
        [SerializeField] private UnityEngine.UI.Image _starIconActive3;

        [SerializeField] private GameObject _friendsScrollContent;
        [SerializeField] private GameObject _friendItemPrefab;

        [SerializeField] private GameObject _particlesOne;
        [SerializeField] private GameObject _particlesTwo;
        [SerializeField] private GameObject _particlesThree;

        /// <summary>
        /// Number of sets of three particle effects to create; each set holds one of each prefab,
        /// so a value of 4 gives 12 particles.
        /// </summary>
        [SerializeField] private int _particlesPoolCount;
        [SerializeField] private ParticleCompleteTrigger _particlesEffect0, _particlesEffect1, _particlesEffect2;
        [SerializeField] private Transform _particlesParent;

        /// <summary>
        /// Together with _maxCoordinates, this gives the rectangle in which each particle is placed
        /// at random each time it restarts.
        /// </summary>
        [SerializeField] private Vector2 _minCoordinates;
        [SerializeField] private Vector2 _maxCoordinates;

        [SerializeField] private GameObject _noConnection;
        [SerializeField] private GameObject _connection;
        [SerializeField] private UnityEngine.UI.Button _connectionButton;

        [SerializeField] private FinishWindowData _hardWindowData;
        [SerializeField] private FinishWindowData _usualWindowData;
        /// <summary>
        /// Every image in this list gets the background sprite of the chosen window style.
        /// </summary>
        [SerializeField] private List<UnityEngine.UI.Image> _spritesToUpdate;

        private List<ParticleCompleteTrigger> _particles = new List<ParticleCompleteTrigger>();

        private FinishLevelPresenter _presenter;

        private const int MAX_VISIBLE_FRIEND = 3;
        private List<GameObject> _friendItems;
        private float _friendItemHeight;
        private StartKitchenData _startKitchenData;
        private KitchenResult _kitchenResult;
        /// <summary>
        /// Scroll limits, set once by ScrollRewardsContentToLeft; until then both are 0.
        /// </summary>
        private float _friendsPanelTopMaxPos;
        private float _friendsPanelBottomMaxPos;

        private int starsCount = 0;
        private int particleCount;

        private FinishWindowData _currentWindowData;

        /// <summary>
        /// A disabled scroll button is drawn at half alpha, and an enabled one at full alpha.
        /// </summary>
        private Color _disableColor = new Color(1, 1, 1, 0.5f);
        private Color _enableColor = new Color(1, 1, 1, 1);

        public GameObject NextButton
        {
            // The button is taken to be the parent of its label text object.
            get
            {
                return _nextButtonText.transform.parent.gameObject;
            }
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (FinishLevelPresenter) presenter;
        }

        private void Start()
        {
            // init must have run before Start, since the presenter's model is read here.
            FinishLevelModel model = _presenter.model as FinishLevelModel;
            _startKitchenData = model.startKitchenData;
            _kitchenResult = model.kitchenResult;

            // These transient bindings create a new prefab instance on every Resolve. OnDestroy
            // unbinds them so the next window can bind them again.
            _container.Bind<FriendItemView>().FromComponentInNewPrefab(_friendItemPrefab).AsTransient();

            _container.Bind<ParticleCompleteTrigger>().WithId("particle0")
                .FromComponentInNewPrefab(_particlesEffect0).AsTransient();
            _container.Bind<ParticleCompleteTrigger>().WithId("particle1")
                .FromComponentInNewPrefab(_particlesEffect1).AsTransient();
            _container.Bind<ParticleCompleteTrigger>().WithId("particle2")
                .FromComponentInNewPrefab(_particlesEffect2).AsTransient();

            _nextButtonText.text = Game.instance.getText(_kitchenResult.loc.isBonusLevel ? "ON_MAP" : "NEXT");

            if (model.isFbConnected)
            {
                _noConnection.SetActive(false);
                _connection.SetActive(true);
                _shareToggle.gameObject.SetActive(true);
                initFriendsPanel();
            }
            else
            {
                _noConnection.SetActive(true);
                _connection.SetActive(false);
                _shareToggle.gameObject.SetActive(false);
            }

            // starsCount must be set before SetRewardData, setStars and setStatisticsData, because
            // all three read it.
            starsCount = _startKitchenData.location.location.getStarsByGold(_kitchenResult.gold);

            SetWindowView();

            SetRewardData();

            setStars(starsCount);

            createParticles();
            // Runs after initFriendsPanel so the coroutine sees the friend items and the measured
            // item height.
            StartCoroutine(ScrollRewardsContentToLeft());
            setStatisticsData();

            // Connecting is only possible once the user's highest open level is above 2.
            _connectionButton.interactable = Game.instance.user.maxOpenLevelId > 2;

            // Opens the golden door window only on the first attempt at a gold location whose id
            // is above 1.
            if (_startKitchenData.location.location.attempts == 1 && _startKitchenData.location.location.isGold &&
                _startKitchenData.location.id > 1)
            {
                _uiManager.showWindow(typeof(GetGoldenDoorWindow));
            }
        }

        private void setStatisticsData()
        {
            var statisticsParams = new Dictionary<string, object>
            {
                {"stars", starsCount},
                {"superbucks_reward", _kitchenResult.moneyCount}
            };
            // Passes true, the reward dictionary, the gold earned and the location to the static
            // statistics setup.
            FinishLevelWindow.initStatistics(true, statisticsParams, _kitchenResult.gold, _kitchenResult.loc);
        }

        private void SetWindowView()
        {
            // Shows exactly one of the two style holders, then copies that style's background
            // sprite onto every listed image.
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
        }

        private void SetRewardData()
        {
            _earnMoneyCount.text = _kitchenResult.moneyCount.ToString();
            // Keys are shown only when the location now has 3 stars and did not have 3 before,
            // which means the first time it reaches 3.
            _earnKeysHolder.SetActive(_kitchenResult.loc.getStars() == 3 && (_kitchenResult.oldStarsCount != 3));
            if (_earnKeysHolder.activeSelf)
            {
                _user.UpdateRewardAnimations(new Animations.RewardAnimationStruct() {RewardType = Animations.RewardAnimationType.Key});
            }

            // A chest animation is queued only when this run earned more stars than were stored
            // before; gold and star animations are always queued.
            if (starsCount > _kitchenResult.oldStarsCount)
            {
                _user.UpdateRewardAnimations(new Animations.RewardAnimationStruct() {RewardType = Animations.RewardAnimationType.Chest});
            }
            _user.UpdateRewardAnimations(new Animations.RewardAnimationStruct() {RewardType = Animations.RewardAnimationType.Gold});
            _user.UpdateRewardAnimations(new Animations.RewardAnimationStruct() {RewardType = Animations.RewardAnimationType.Star});
        }

        /// <summary>
        /// Each call moves on one step. Call n turns on the n-th star's particles only if
        /// starsCount is at least n; calls after the third do nothing.
        /// </summary>
        public void EnableStarParticle()
        {
            particleCount++;
            switch (particleCount)
            {
                case 1:
                    _particlesOne.SetActive(starsCount >= particleCount);
                    break;
                case 2:
                    _particlesTwo.SetActive(starsCount >= particleCount);
                    break;
                case 3:
                    _particlesThree.SetActive(starsCount >= particleCount);
                    break;
            }
        }

        IEnumerator ScrollRewardsContentToLeft()
        {
            // Waits for the end of the current frame before calling endLevelCheck and reading the
            // content position.
            yield return new WaitForEndOfFrame();

            _presenter.endLevelCheck();

            _friendsPanelTopMaxPos = _friendsScrollContent.transform.localPosition.y;
            // The bottom limit is one item height per friend beyond the three visible ones.
            // Example: top 0, height 110 and 5 items give 0 − 110 × 2 = −220.
            _friendsPanelBottomMaxPos = _friendsPanelTopMaxPos -
                                        _friendItemHeight * (_friendsScrollContent.transform.childCount - MAX_VISIBLE_FRIEND);

            if (_friendsScrollContent.transform.childCount > MAX_VISIBLE_FRIEND)
            {
                CheckFriendsButtonsForVisibility();

                _friendDownScrollButton.gameObject.SetActive(true);
                _friendTopScrollButton.gameObject.SetActive(true);
            }
            else
            {
                _friendDownScrollButton.gameObject.SetActive(false);
                _friendTopScrollButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs every frame, so a button disabled by a press is enabled again on later frames
        /// unless the content is at that limit.
        /// </summary>
        private void Update()
        {
            CheckFriendsButtonsForVisibility();
        }

        private void CheckFriendsButtonsForVisibility()
        {
            // Passes the negated content y. With limits 0 and −220, y = 0 gives 0 ≥ 0, so the top
            // button is off; y = 220 gives −220 ≤ −220, so the down button is off.
            CheckButtonsForVisibility(-_friendsScrollContent.transform.localPosition.y, _friendsPanelTopMaxPos,
                _friendsPanelBottomMaxPos, _friendTopScrollButton, _friendDownScrollButton);
        }

        /// <summary>
        /// Changes a button's enabled flag and colour only when its state has to flip, so repeated
        /// calls each frame do nothing at a steady position.
        /// </summary>
        private void CheckButtonsForVisibility(float contentPos, float min, float max, UnityEngine.UI.Button btnMax, UnityEngine.UI.Button btnMin)
        {
            bool maxState = btnMax.enabled;
            bool minState = btnMin.enabled;
            if (contentPos >= min)
            {
                if (maxState)
                {
                    btnMax.enabled = false;
                    btnMax.image.color = _disableColor;
                }
            }
            else
            {
                if (!maxState)
                {
                    btnMax.enabled = true;
                    btnMax.image.color = _enableColor;
                }
            }

            if (contentPos <= max)
            {
                if (minState)
                {
                    btnMin.enabled = false;
                    btnMin.image.color = _disableColor;
                }
            }
            else
            {
                if (!minState)
                {
                    btnMin.enabled = true;
                    btnMin.image.color = _enableColor;
                }
            }
        }

        public object getSource(string name)
        {
            // Only the "TLocation" key is answered; any other name gives null.
            if (name == "TLocation")
            {
                return _startKitchenData.location;
            }

            return null;
        }

        public void closePressed()
        {
            // Before closing, refreshes the stars on the matching map door; if no door has this
            // location's id, that step is skipped.
            Door door = TMapView.instance.doors.Find(d => d.doorData.Id == _startKitchenData.location.id);
            if (door != null)
            {
                door.EnableStars(true, _startKitchenData.location.getStars());
            }
            _presenter.closePressed();
        }

        public void SharePressed()
        {
            _presenter.SharePressed();
        }

        public void nextPressed()
        {
            _presenter.nextPressed();
        }

        public void invitePressed()
        {
            _presenter.invitePressed();
        }

        public void friendTopScrollPressed()
        {
            if (!_friendTopScrollButton.enabled) return;

            // Moves the content down by one item height, the reverse of the down button. The
            // button stays disabled until Update checks it again.
            float targetY = _friendsScrollContent.transform.localPosition.y - _friendItemHeight;

            TweenScroll(_friendsScrollContent, targetY);
            _friendTopScrollButton.enabled = false;
        }

        public void friendDownScrollPressed()
        {
            if (!_friendDownScrollButton.enabled) return;

            float targetY = _friendsScrollContent.transform.localPosition.y + _friendItemHeight;
            TweenScroll(_friendsScrollContent, targetY);
            _friendDownScrollButton.enabled = false;
        }

        /// <summary>
        /// Tweens the content over 0.4 s with quadratic ease-out, writing each value to
        /// localPosition. The non-vertical case changes x and keeps y.
        /// </summary>
        private void TweenScroll(GameObject scrollContent, float offsetValue, bool isVertical = true)
        {
            Vector2 _from = scrollContent.transform.localPosition;
            Vector2 _to = new Vector2(_from.x, offsetValue);

            if (!isVertical)
            {
                _to = new Vector2(offsetValue, _from.y);
            }

            scrollContent.gameObject.Tween("MoveScroll", _from, _to, .4f, TweenScaleFunctions.QuadraticEaseOut,
                delegate (ITween<Vector2> t)
                {
                    scrollContent.transform.localPosition = t.CurrentValue;
                }, delegate (ITween<Vector2> t)
                {
                });
        }

        public void connectPressed()
        {
            _presenter.connectPressed();
        }

        private void initFriendsPanel()
        {
            List<FriendListData> friendsData = _presenter.getFriendsData();
            _friendItems = new List<GameObject>();
            for (int i = 0; i < friendsData.Count; i++)
            {
                // Each Resolve creates a new item from the bound prefab. Resetting the scale to 1
                // keeps it at prefab size under its new parent.
                GameObject gameObject = _container.Resolve<FriendItemView>().gameObject;
                gameObject.transform.SetParent(_friendsScrollContent.transform);
                gameObject.transform.localScale = new Vector3(1, 1, 1);

                FriendItemView frendItem = gameObject.GetComponent<FriendItemView>();
                frendItem.setData(friendsData[i]);
                // Order numbers start at 1, in the order the presenter returns friends.
                frendItem.orderText.text = (i + 1).ToString();
                frendItem.OnClick = challengeFriend;

                // Item height is measured once, from the first item: its rect height plus the
                // layout spacing, such as 100 + 10 = 110.
                if (_friendItemHeight == 0)
                {
                    RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
                    _friendItemHeight = rectTransform.rect.height +
                                        _friendsScrollContent.GetComponent<VerticalLayoutGroup>().spacing;
                }

                _friendItems.Add(gameObject);
            }
        }

        private void challengeFriend(string uid)
        {
            _presenter.challengeFriendPressed(uid);
        }

        private void setStars(int countStars)
        {
            // Values 1 to 3 light that many icons in order; 0 or any other value turns all three
            // off.
            switch (countStars)
            {
                case 1:
                    _starIconActive1.enabled = true;
                    _starIconActive2.enabled = false;
                    _starIconActive3.enabled = false;
                    break;
                case 2:
                    _starIconActive1.enabled = true;
                    _starIconActive2.enabled = true;
                    _starIconActive3.enabled = false;
                    break;
                case 3:
                    _starIconActive1.enabled = true;
                    _starIconActive2.enabled = true;
                    _starIconActive3.enabled = true;
                    break;
                default:
                    _starIconActive1.enabled = false;
                    _starIconActive2.enabled = false;
                    _starIconActive3.enabled = false;
                    break;
            }
        }

        public void OnDestroy()
        {
            _container.Unbind<FriendItemView>();
            _container.UnbindId<ParticleCompleteTrigger>("particle0");
            _container.UnbindId<ParticleCompleteTrigger>("particle1");
            _container.UnbindId<ParticleCompleteTrigger>("particle2");
        }

        private void createParticles()
        {
            // Creates _particlesPoolCount × 3 particles. Animated ones get a random scale of 0.7
            // to 1, and the others 2.5 to 3.5.
            for (int i = 0; i < _particlesPoolCount; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    string partId = "particle" + j;
                    var particle = _container.ResolveId<ParticleCompleteTrigger>(partId);
                    // Subscribing here makes each particle move and replay itself whenever it
                    // finishes, so the effect loops for as long as the window exists.
                    particle.OnPlayComplete += updateParticleSystem;
                    particle.transform.SetParent(_particlesParent);

                    if (particle.WithAnimation)
                    {
                        var randomScale = Random.Range(0.7f, 1f);
                        particle.transform.localScale = new Vector2(randomScale, randomScale);
                    }
                    else
                    {
                        var randomScale = Random.Range(2.5f, 3.5f);
                        particle.transform.localScale = new Vector2(randomScale, randomScale);
                    }

                    _particles.Add(particle);
                }
            }

            _tSounds.PlaySound(SoundConstants.LEVEL_WIN);
            StartCoroutine(RunParticlesSystem());
        }

        private void updateParticleSystem(ParticleCompleteTrigger particleObject)
        {
            // Picks a random anchored position inside the min/max rectangle, then resets and plays
            // the particle.
            particleObject.RectTransform.anchoredPosition = new Vector2(Random.Range(_minCoordinates.x, _maxCoordinates.x),
                Random.Range(_minCoordinates.y, _maxCoordinates.y));
            particleObject.Reset();
            particleObject.Play();
        }

        IEnumerator RunParticlesSystem()
        {
            // Starts every particle in the same frame, then waits a random 0 to 2 seconds before
            // the coroutine ends.
            for (int i = 0; i < _particles.Count; i++)
            {
                updateParticleSystem(_particles[i]);
            }

            yield return new WaitForSeconds(Random.Range(0f, 2f));
        }
    }
}
