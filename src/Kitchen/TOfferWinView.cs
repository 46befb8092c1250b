/*
 * Shows an offer's title and count from its action node and the store price of its payment node.
 * It keeps the payment so that a buy press can send its purchase_id; the presenter calls setData
 * when the model's offer is set.
 */
using System.Xml;
using Engine;
using Purchases;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
    public class TOfferWinView : MonoBehaviour, IWindowView
    {
        [Inject]
        private readonly IPurchasesManager _purchasesManager;

        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _count;
        [SerializeField]
        private Text _price;

        private ITOfferWinPresenter _presenter;
        private XmlNode _payment;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (ITOfferWinPresenter)presenter;
        }

        // action: the offer's terms (title, count); payment: the product that pays for it
        public void setData(XmlNode action, XmlNode payment)
        {
            _payment = payment;
            _title.text = action.attrAsString("title");
            _count.text = action.attrAsString("count");
            _price.text = _purchasesManager.GetProductPrice(payment, "");
        }

        public void buyPressed()
        {
            // The purchase id is read at press time from the payment stored by setData, so buy
            // relies on setData having run first.
            _presenter.buyPressed(_payment.attrAsString("purchase_id"));
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
