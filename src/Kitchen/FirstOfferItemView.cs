/*
 * Presents the first purchase offer from a server JSON payload. serverData fills the new amount,
 * old amount and price texts, and keeps the offer id, purchase id, bought count and price for
 * later reads. While enabled, a child ClickReciever reports releases. Each release is raised
 * through OnChanged under FIRST_OFFER_ITEM_EVENT_TYPE, with this view as the new value.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using utils;
using System.Xml;
using Zenject;
using Purchases;
using Xmls;
using Engine;
using DigitalRuby.Tween;

namespace Kitchen
{
    public class FirstOfferItemView : MonoBehaviour
    {
        [Inject]
        private readonly IPurchasesManager _purchasesManager;

        [Inject]
        private readonly OffersXmlWrapper _offersXml;

        [Inject]
        private readonly PaymentsXmlWrapper _paymentsXml;

        [SerializeField]
        private Text _newOfferAmount;

        [SerializeField]
        private Text _oldOfferAmount;

        [SerializeField]
        private Text _buyPrice;
        
        public static string FIRST_OFFER_ITEM_EVENT_TYPE = "firstOfferItemEvent";

        public Action<string, object, object> OnChanged { get; set; }

        private ClickReciever _clickReciever;

        private string _idOffer;
        public string idOffer
        {
            get
            {
                return _idOffer;
            }
        }

        private string _purchaseId;
        public string purchaseId
        {
            get
            {
                return _purchaseId;
            }
        }
       
        private int _countBuy;
        public int countBuy
        {
            get
            {
                return _countBuy;
            }
        }

        private double _price = 0;
        public double price
        {
            get { return _price; }
        }
            
        /// <summary>
        /// Expects the keys "r" (nested reward map), "i" (offer id), "op" (old amount) and "p"
        /// (price). Without "r" the call returns before changing anything.
        /// </summary>
        public void serverData(JsonData value)
        {
            if (!value.hasOwnProperty("r")) {
                return;
            }
            
            // Every inner entry overwrites the amount text and countBuy, so the last entry visited
            // is the one kept.
            foreach (KeyValuePair<string,JsonData> item in value["r"])
            {
                foreach (KeyValuePair<string, JsonData> it in item.Value)
                {
                    _newOfferAmount.text = value["r"][item.Key][it.Key].ToString();

                    _countBuy = (int)value["r"][item.Key][it.Key];
                   
                }
            }

            _idOffer = value["i"].ToString();
           
            // The offer id picks the payments entry, used for purchase_id and the price lookup. It
            // also picks the offers entry whose "price" attribute is passed to the purchases
            // manager.
            XmlNode offer = _paymentsXml.getOfferById(_idOffer);

            _purchaseId = XmlDataAdapter.attrAsString(offer, "purchase_id");

            _oldOfferAmount.text = value["op"].ToString();
            _buyPrice.text = _purchasesManager.GetProductPrice(offer, XmlDataAdapter.attrAsString(_offersXml.getOffer(_idOffer), "price"));
            
            // The explicit cast expects "p" to hold a double in the JSON.
            _price = (double)value["p"];
        }

        private void OnEnable()
        {
            _clickReciever = gameObject.GetComponentInChildren<ClickReciever>();
            // The object passed back to OnClicked is this view.
            _clickReciever.objectToPass = this;
            _clickReciever.onClick.AddListener(OnClicked);
        }

        private void OnClicked(bool isDown, UnityEngine.EventSystems.PointerEventData eventData, object passedObject) 
        {
            // Only the release half of a click raises the event.
            if(!isDown) 
            {
                WindowModelHelper.safeCall(OnChanged, FIRST_OFFER_ITEM_EVENT_TYPE, null, passedObject);
            }
        }

        private void OnDestroy()
        {
            _clickReciever.onClick.RemoveListener(OnClicked);
        }
    }
}
