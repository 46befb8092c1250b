/*
 * Fills a bank purchase row from an XML node. The quantity comes from the node's "count"
 * attribute, the price from the purchases manager, and a sale badge appears only when there is a
 * sale. A buy press hands that same node back to whoever subscribed to OnClick.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Purchases;
using utils;

namespace Kitchen
{
    public class BankItemView : MonoBehaviour
    {
        #region Inner

        [Inject]
        private readonly IPurchasesManager _purchasesManager;

        [SerializeField]
        private Text _quantity;

        [SerializeField]
        private Text _sale;

        [SerializeField]
        private Text _price;

        public Action<XmlNode> OnClick;
        private XmlNode _model;
        #endregion

        public virtual void setData(XmlNode model)
        {
            _model = model;
            _quantity.text = XmlDataAdapter.attrAsString(_model, "count");
            _price.text = _purchasesManager.GetProductPrice(_model, "");

            // A missing or non-positive "sale" hides the badge's parent object. A sale of 20 shows
            // "+ 20%".
            int sale = XmlDataAdapter.attrAsInt(_model, "sale", false);
            if (sale <= 0)
            {
                _sale.text = "";
                _sale.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _sale.text = string.Concat("+ ", sale, "%");
                _sale.transform.parent.gameObject.SetActive(true);
            }
        }

        #region Button clicks

        /// <summary>
        /// Returns the node stored by setData, so setData must run first.
        /// </summary>
        public void BuyItemPressed()
        {
            // With no subscriber the press does nothing.
            if (OnClick == null)
            {
                return;
            }

            OnClick(_model);
        }

        #endregion

    }
}
