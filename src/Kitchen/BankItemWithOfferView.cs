/*
 * Shows a bank row for the buy-again offer. Its bonus amount is derived from the row's count and a
 * multiplier stored on the current user's offer data.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Purchases;
using utils;
using app;

namespace Kitchen
{
    public class BankItemWithOfferView : MonoBehaviour
    {
        #region Inner

        [Inject]
        private readonly IPurchasesManager _purchasesManager;

        [SerializeField]
        private Image itemImage;

        [SerializeField]
        private Text quantity;

        [SerializeField]
        private Text bonus;

        [SerializeField]
        private Text price;

        [SerializeField]
        private Button buyItem;

        private XmlNode _model;

        public Action<XmlNode> OnClick;
        #endregion

        public void setData(XmlNode model)
        {
            _model = model;
            string amount = XmlDataAdapter.attrAsString(_model, "count");
            quantity.text = amount;
            // The bonus is count times (multiplier minus one), so count 100 with "c" = 3 shows
            // "+200". The "count" attribute must parse as a number and "c" as an integer, or
            // Convert throws.
            bonus.text = "+" + (Convert.ToDouble(amount) * (Convert.ToInt32(Game.instance.user.offerBuyAgain["c"].ToString()) - 1));
            price.text = _purchasesManager.GetProductPrice(_model, "");
        }


        #region Button clicks

        /// <summary>
        /// Returns the node stored by setData, so setData must run first.
        /// </summary>
        public void BuyItemPressed()
        {
            if (OnClick != null)
            {
                OnClick(_model);
            }
        }

        #endregion

    }
}
