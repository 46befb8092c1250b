using System.Collections.Generic;
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class ShopView : MonoBehaviour, IShopView
    {
        [SerializeField]
        private Transform _content;
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private GameObject _recommendPanel;
        [SerializeField]
        private Button _backButton;

        private IShopPresenter _presenter;
        private Dictionary<int, List<ShopItem>> _shopItems;
        private readonly Dictionary<int, GameObject> _itemViews = new Dictionary<int, GameObject>();

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IShopPresenter)presenter;
            _backButton.onClick.AddListener(_presenter.BackPressed);
        }

        public void InitModule(Dictionary<int, List<ShopItem>> shopItems)
        {
            _shopItems = shopItems;
            foreach (var itemView in _itemViews.Values)
                Destroy(itemView);
            _itemViews.Clear();
            foreach (var pair in shopItems)
            {
                var itemView = Instantiate(_itemPrefab, _content);
                itemView.name = pair.Key.ToString();
                itemView.SetActive(pair.Value.Count > 0);
                _itemViews[pair.Key] = itemView;
            }
            _presenter.InitializedSuccessfully();
        }

        public void UpdateShopItem(ShopItem newItem)
        {
            foreach (var pair in _shopItems)
            {
                if (pair.Value.Contains(newItem))
                    _itemViews[pair.Key].SetActive(true);
            }
        }

        public void SetRecommendedItems(List<ShopRecommendItem> recItems)
        {
            _recommendPanel.SetActive(recItems.Count > 0);
        }

        public GameObject GetShopItemById(int itemId)
        {
            GameObject itemView;
            return _itemViews.TryGetValue(itemId, out itemView) ? itemView : null;
        }
    }
}
