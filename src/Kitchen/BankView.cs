/*
 * Unity view of the bank window. showItems rebuilds the list of currency packs from scratch and
 * hides the boosters panel; while the buy-again offer is active, every pack uses the offer prefab.
 * Each spawned row is tracked so that the next call can destroy it. Booster rows are fixed in the
 * scene: showBoosters fills them from the presenter's lookup by each row's own id, and
 * updateBoosters refreshes their counters after a purchase. Clicks on any row go back to the
 * presenter.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using UnityEngine;
using utils;
using Zenject;

namespace Kitchen
{
    public class BankView : MonoBehaviour, IWindowView
    {
        [Inject]
        private readonly DiContainer _container;

        [SerializeField]
        private Transform _content;

        [SerializeField]
        private BankItemView _itemPrefab;

        [SerializeField]
        private BankItemWithOfferView _offerItemPrefab;

        [SerializeField]
        private GameObject _boostersPanel;

        [SerializeField]
        private BoosterBankItemView[] _boosterItems;

        private IBankPresenter _presenter;
        /// <summary>
        /// Rows created by addItem, kept so the next showItems can destroy them before building new
        /// ones.
        /// </summary>
        private readonly List<GameObject> _items = new List<GameObject>();

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IBankPresenter)presenter;
        }

        // withOffer: the buy-again offer is on, each pack shows the bonus it brings
        public void showItems(List<XmlNode> payments, bool withOffer)
        {
            foreach (var item in _items)
            {
                Destroy(item);
            }
            _items.Clear();
            // The boosters panel is hidden whenever a currency tab's packs are shown.
            _boostersPanel.SetActive(false);
            foreach (var payment in payments)
            {
                if (withOffer)
                {
                    var offerItem = addItem(_offerItemPrefab, payment);
                    offerItem.OnClick = _presenter.buyItem;
                    offerItem.setData(payment);
                    continue;
                }
                var item = addItem(_itemPrefab, payment);
                item.OnClick = _presenter.buyItem;
                item.setData(payment);
            }
        }

        private T addItem<T>(T prefab, XmlNode payment) where T : Component
        {
            // Instantiated through the Zenject container, so injection runs on the new row's
            // components.
            var item = _container.InstantiatePrefab(prefab.gameObject).GetComponent<T>();
            item.name = payment.attrAsString("purchase_id");
            // Passing false keeps the prefab's local layout under the content parent instead of
            // preserving its world position.
            item.transform.SetParent(_content, false);
            _items.Add(item.gameObject);
            return item;
        }

        public void showBoosters()
        {
            foreach (var booster in _boosterItems)
            {
                // Each row is given its XML and the buy callback; the row's own BoosterId picks
                // the XML.
                booster.setData(_presenter.GetBoosterItem(booster.BoosterId), _presenter.buyBoosterItem);
            }
        }

        public void updateBoosters()
        {
            foreach (var booster in _boosterItems)
            {
                booster.updateCounter();
            }
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
