using System.Collections.Generic;
using System.Xml;
using Engine;
using UnityEngine;
using UnityEngine.UI;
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

        private IBankPresenter _presenter;
        private readonly List<GameObject> _items = new List<GameObject>();

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IBankPresenter)presenter;
            _itemPrefab.gameObject.SetActive(false);
        }

        public void showItems(List<XmlNode> payments)
        {
            foreach (var item in _items)
            {
                Destroy(item);
            }
            _items.Clear();
            foreach (var payment in payments)
            {
                var item = _container.InstantiatePrefab(_itemPrefab.gameObject).GetComponent<BankItemView>();
                item.name = payment.attrAsString("purchase_id");
                item.transform.SetParent(_content, false);
                item.gameObject.SetActive(true);
                item.gameObject.AddComponent<Button>().onClick.AddListener(item.BuyItemPressed);
                item.OnClick = _presenter.buyItem;
                item.setData(payment);
                _items.Add(item.gameObject);
            }
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
