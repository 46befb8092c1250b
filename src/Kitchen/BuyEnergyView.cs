/*
 * Unity view of the energy window: it spawns a bank row for each real-money energy pack and shows
 * the missing energy and refill price given by the presenter. Every button, rows included, leads
 * to one of the presenter's press handlers.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
    public class BuyEnergyView : MonoBehaviour, IWindowView
    {
        [Inject]
        private readonly DiContainer _container;

        [SerializeField]
        private Text _needText;

        [SerializeField]
        private Text _priceText;

        [SerializeField]
        private Transform _content;

        [SerializeField]
        private BankItemView _itemPrefab;

        private IBuyEnergyPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IBuyEnergyPresenter)presenter;
        }

        // the energy packs sold for real money
        public void showItems(List<XmlNode> packs)
        {
            // Rows are only added here, so a second call appends a second set of rows.
            foreach (var pack in packs)
            {
                var item = _container.InstantiatePrefab(_itemPrefab.gameObject).GetComponent<BankItemView>();
                item.name = pack.attrAsString("purchase_id");
                item.transform.SetParent(_content, false);
                // The row hands back its XML, and only the id attribute is passed on; the model
                // maps that id back to a purchase id.
                item.OnClick = data => _presenter.buyPressed(data.attrAsInt("id"));
                item.setData(pack);
            }
        }

        public void updateEnergy(string needEnergy, string priceEnergy)
        {
            _needText.text = needEnergy;
            _priceText.text = priceEnergy;
        }

        public void refillPressed()
        {
            // The refill button uses the reserved MAX_ENERGY id, which the model pays with money
            // instead of a store purchase.
            _presenter.buyPressed(BuyEnergyItemIds.MAX_ENERGY);
        }

        public void askPressed()
        {
            _presenter.askEnergyPressed();
        }

        public void connectPressed()
        {
            _presenter.connectPressed();
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
