/*
 * Shows the gift window's friend grid or a connect-to-Facebook panel. Start fills the grid at once
 * when the user is logged in. Otherwise it waits for a "friendsUpdated" change from the friends
 * service or a login callback. An empty friends list closes the window and opens the invite
 * window. Left and right scroll buttons are shown only when there are more friends than fit on the
 * board.
 */
using System.Collections.Generic;
using Models;
using ui;
using Engine;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class GiftWindowView : MonoBehaviour, IWindowView
    {
        [Inject] private DiContainer _container;
        [Inject] private readonly ITFriends _friends = null;
        [SerializeField] private GameObject _connectedFb;
        [SerializeField] private GameObject _disconnectedFb;
        [SerializeField] private Button _leftScrollButton, _rightScrollButton;
        [SerializeField] private GiftFriendItemView _giftItemPrefab;
        [SerializeField] private GridLayoutGroup _scrollGrid;
        [SerializeField] private RectTransform _scrollRectTransform;
        /// <summary>
        /// Number of friend items that fit without scrolling; scroll buttons appear only above this
        /// count.
        /// </summary>
        [SerializeField] private int _totalItemsOnBoard = 8;

        private GiftWindowPresenter _presenter;
        private Dictionary<string, GiftFriendItemView> _availableGiftFriends = new Dictionary<string, GiftFriendItemView>();
        private List<FriendListData> _friendsListData;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (GiftWindowPresenter) presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed(false);
        }

        public void connectFbPressed()
        {
            _presenter.connectFbPressed(setPanelStatus);
        }

        public void OnScrollItemChanged(Vector2 position)
        {
            // With the thresholds used, x above 0.01 shows the left button and x below 1 shows the
            // right one.
            if (_friendsListData != null && _friendsListData.Count > _totalItemsOnBoard)
            {
                _leftScrollButton.gameObject.SetActive(position.x > 0.01f);
                _rightScrollButton.gameObject.SetActive(position.x < 1f);
            }
        }

        private void Start()
        {
            // Transient binding, so each Resolve makes a new item; OnDestroy removes it.
            _container.Bind<GiftFriendItemView>().FromComponentInNewPrefab(_giftItemPrefab).AsTransient();

            if (_leftScrollButton != null)
                _leftScrollButton.gameObject.SetActive(false);
            if (_rightScrollButton != null)
                _rightScrollButton.gameObject.SetActive(false);

            // When logged out, the view waits for the friends service to report an update.
            // Removing a handler that was never added, as OnDestroy may do, has no effect.
            if (!_presenter.isFbConnected)
            {
                _friends.OnChanged += OnFriendsChange;
            }
            else
            {
                updateFriends();
            }

            setPanelStatus(_presenter.isFbConnected);
        }

        private void OnFriendsChange(string field, object oldValue, object newValue)
        {
            // Refills only for the "friendsUpdated" field, and only when the old value, unboxed as
            // bool, is true.
            if (field == "friendsUpdated" && (bool) oldValue)
            {
                updateFriends();
            }
        }

        private void OnDestroy()
        {
            _container.Unbind<GiftFriendItemView>();
            _friends.OnChanged -= OnFriendsChange;
        }

        private void setPanelStatus(bool isFbConnected)
        {
            // If logged in with no friends, the panels are left unchanged; updateFriends closes
            // the window in that case.
            if (isFbConnected && _presenter.getFriendsData().Count == 0)
            {
                return;
            }

            _connectedFb.gameObject.SetActive(isFbConnected);
            _disconnectedFb.gameObject.SetActive(!isFbConnected);
        }


        private void updateFriends()
        {
            if (!_presenter.isFbConnected)
            {
                return;
            }

            _friendsListData = _presenter.getFriendsData();
            if (_friendsListData.Count == 0)
            {
                // With no friends to gift, this window closes and the invite window opens.
                _presenter.closePressed(true);
                return;
            }

            if (_presenter.isFbConnected)
            {
                _connectedFb.gameObject.SetActive(true);
                _disconnectedFb.gameObject.SetActive(false);
            }

            // A long list starts at the left end, so only the right button is shown; a list that
            // fits hides both.
            if (_friendsListData.Count > _totalItemsOnBoard)
            {
                _leftScrollButton.gameObject.SetActive(false);
                _rightScrollButton.gameObject.SetActive(true);
            }else if (_friendsListData.Count <= _totalItemsOnBoard)
            {
                _leftScrollButton.gameObject.SetActive(false);
                _rightScrollButton.gameObject.SetActive(false);
            }
            else
            {
                _leftScrollButton.gameObject.SetActive(false);
                _rightScrollButton.gameObject.SetActive(false);
            }
            initFriendsList(_friendsListData);
        }

        private void initFriendsList(List<FriendListData> friends)
        {
            foreach (FriendListData friend in friends)
            {
                var giftItemView = _container.Resolve<GiftFriendItemView>();
                GameObject gameObject = giftItemView.gameObject;
                gameObject.transform.SetParent(_scrollGrid.transform);
                // Items are drawn at 0.9 scale, and each is keyed by friend id; Dictionary.Add
                // throws if the same id appears twice.
                gameObject.transform.localScale = Vector3.one * 0.9f;
                giftItemView.initFriendItem(friend);
                _availableGiftFriends.Add(friend.id, giftItemView);
            }
        }
    }
}
