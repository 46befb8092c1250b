/*
 * Shows one shop item's upgrade offer and sends its two buttons to the presenter. init casts the
 * presenter to IBuyInShopPresenter and wires the upgrade and close buttons to BuyItem and
 * closePressed; setData then fills the three texts.
 */
using app;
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
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _level;
        [SerializeField]
        private Text _price;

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
            // Each init call adds one more listener per button, so init is meant to run once per
            // view.
            _upgradeButton.onClick.AddListener(_presenter.BuyItem);
            _closeButton.onClick.AddListener(_presenter.closePressed);
        }

        // the device to upgrade: its name, its level now and after, and the price
        public void setData(ShopItem item)
        {
            _name.text = Game.instance.getText("ITEMS_PROD_ID_" + item.id);
            // For level 2 this reads "2 > 3".
            _level.text = item.level + " > " + (item.level + 1);
            _price.text = item.price;
        }
    }
}
