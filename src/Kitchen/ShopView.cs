/*
 * Builds and runs the shop screen. Start creates the top panel and wires its back button to the
 * presenter. InitModule makes one device row per key and registers it in _itemViews, then tells
 * the presenter the shop is initialized. A row press opens either the max-level window or the buy
 * window. A completed purchase goes back through the presenter and model to UpdateShopItem, which
 * refreshes that row.
 */
using System.Collections.Generic;
using Engine;
using UnityEngine;
using Zenject;

namespace Kitchen
{
    public class ShopView : MonoBehaviour, IShopView
    {
        [Inject]
        private app.ILibrary _library;
        [Inject]
        private IUIManager _uiManager;

        [SerializeField]
        private Transform _topPanelContainer;
        [SerializeField]
        private Transform _content;
        [SerializeField]
        private ShopDeviceView _itemPrefab;
        [SerializeField]
        private GameObject _recommendPanel;

        private IShopPresenter _presenter;
        private readonly Dictionary<int, ShopDeviceView> _itemViews = new Dictionary<int, ShopDeviceView>();

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IShopPresenter)presenter;
        }

        /// <summary>
        /// Start uses _presenter, so init must have run before it.
        /// </summary>
        private void Start()
        {
            Transform topPanel = _library.createMovieClip("topPanel");
            utils.UnityAdapter.addChild(_topPanelContainer, topPanel, true);
            TUpPanel upPanel = topPanel.GetComponent<TUpPanel>();
            upPanel.InitPanel(true, null);
            upPanel.BtBack.onClick.AddListener(_presenter.BackPressed);
        }

        /// <summary>
        /// A row is made and registered for every key, even a locked device with an empty list. It
        /// is only left inactive, so later lookups find it but GetShopItemById reports it as
        /// missing.
        /// </summary>
        public void InitModule(Dictionary<int, List<ShopItem>> shopItems)
        {
            foreach (var pair in shopItems)
            {
                var itemView = Instantiate(_itemPrefab, _content);
                itemView.name = pair.Key.ToString();
                itemView.OnClick = itemPressed;
                itemView.gameObject.SetActive(pair.Value.Count > 0);
                _itemViews[pair.Key] = itemView;
                if (pair.Value.Count > 0)
                {
                    UpdateShopItem(pair.Value[0]);
                }
            }
            // Called only after every row exists, so initialized means the rows are built.
            _presenter.InitializedSuccessfully();
        }

        /// <summary>
        /// The item's id must be a key that InitModule built; the dictionary indexer throws for any
        /// other id.
        /// </summary>
        public void UpdateShopItem(ShopItem newItem)
        {
            _itemViews[newItem.id].setData(newItem);
        }

        /// <summary>
        /// Only the count matters: an empty list hides the panel, and any item shows it.
        /// </summary>
        public void SetRecommendedItems(List<ShopRecommendItem> recItems)
        {
            _recommendPanel.SetActive(recItems.Count > 0);
        }

        public ShopDeviceView GetShopItemById(int itemId)
        {
            ShopDeviceView itemView;
            // Returns null for an unknown id and also for a hidden, locked device.
            return _itemViews.TryGetValue(itemId, out itemView) && itemView.gameObject.activeSelf ? itemView : null;
        }

        // a fully upgraded device opens the max-item window, any other the upgrade window
        private void itemPressed(ShopItem item)
        {
            // The id is copied before the callback so the buy result refreshes the row that was
            // pressed.
            int itemId = item.id;
            if (item.isMax)
            {
                _uiManager.showWindow(typeof(TMaxItemWindow), -1, null, true).setData(itemId);
                return;
            }
            _uiManager.showWindow(typeof(TBuyInShop), -1, (sender, result) =>
            {
                var buyResult = (BuyInShopModel.Result)result;
                // Only a result of type "RESULT_BUY" asks the model for a new item; any other
                // result leaves the row unchanged.
                if (buyResult.type == "RESULT_BUY")
                {
                    _presenter.UpdateItem(itemId);
                }
            }, true).setData(itemId);
        }
    }
}
