using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Purchases;
using utils;
using Xmls;
using app;

namespace Kitchen
{
    /// <summary>
    /// Configures a bank bundle row from an XML node. The "subtype" attribute selects one
    /// serialized BundleData layout. That layout then gets the price, the sale badge, the main
    /// reward amount and one reward view per child of the node's "rewards" element. The buy press
    /// passes the node back to OnClick.
    /// </summary>
    public class BundleBankItemView : MonoBehaviour
    {
        [Inject]
        private readonly IPurchasesManager _purchasesManager;

        [Inject]
        private readonly DiContainer _container;
        
        [SerializeField]
        private List<BundleData> _bundleData;

        public Action<XmlNode> OnClick;
        private XmlNode _model;
        private BundleData _currentBundle;

        public void InitBundleBankItem(XmlNode nodeData)
        {
            _model = nodeData;
            BankBundleType bundleType;
            // A subtype that does not parse leaves bundleType at the enum's default value. Find
            // returns null when no layout matches, and the next line needs a match.
            Enum.TryParse(XmlDataAdapter.attrAsString(_model, "subtype"), out bundleType);
            _currentBundle = _bundleData.Find(x => x.BundleType == bundleType);
            _currentBundle.BundleHolder.SetActive(true);

            _currentBundle.PriceText.text = _purchasesManager.GetProductPrice(_model, "");

            int sale = XmlDataAdapter.attrAsInt(_model, "sale", false);

            // A sale of 15 reads "-15%"; zero or less hides the badge's parent.
            if (sale <= 0)
            {
                _currentBundle.SaleText.text = "";
                _currentBundle.SaleText.transform.parent.gameObject.SetActive(false);
            }
            else 
            {
                _currentBundle.SaleText.text = string.Concat("-", sale, "%");
                _currentBundle.SaleText.transform.parent.gameObject.SetActive(true);
            }

            _currentBundle.MainBundleRewardAmount.text = XmlDataAdapter.attrAsString(_model, "count");

            InitAdditionalBundleRewards(XmlDataAdapter.getChildrenAsList(_model["rewards"]));
        }

        /// <summary>
        /// Each reward view is resolved from the DI container and reparented under the active
        /// layout's holder before it is initialised.
        /// </summary>
        private void InitAdditionalBundleRewards(List<XmlNode> rewards)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                var reward = _container.Resolve<BundleRewardItemView>().gameObject;
                reward.transform.SetParent(_currentBundle.RewardsHolder);
                // SetParent keeps the world transform by default, so scale and position are reset
                // to sit at the holder's origin.
                reward.transform.localScale = new Vector3(1,1,1);
                reward.transform.localPosition = new Vector3(0, 0, 0);
                reward.GetComponent<BundleRewardItemView>()
                    .InitBundleRewardItem(rewards[i]);
            }
        }

        #region Button clicks

        public void BuyItemPressed()
        {
            if (OnClick == null)
            {
                return;
            }

            OnClick(_model);
        }

        #endregion
    }
}
