using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class BuyInShopView : MonoBehaviour, IWindowView
    {
        [SerializeField]
        private Button _upgradeButton;
        [SerializeField]
        private Button _closeButton;

        private IBuyInShopPresenter _presenter;

        public RectTransform UpgradeBtnRect
        {
            get { return _upgradeButton.transform as RectTransform; }
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IBuyInShopPresenter)presenter;
            _upgradeButton.onClick.AddListener(_presenter.BuyItem);
            _closeButton.onClick.AddListener(_presenter.closePressed);
        }
    }
}
