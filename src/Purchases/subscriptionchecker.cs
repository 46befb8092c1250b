/*
 * Three ISubscriptionChecker implementations answer whether a store id counts as an active
 * subscription: an Apple one that reads expiration dates from a receipt, a Google Play one that
 * asks the Unity store controller whether the product holds a receipt, and a stub that always
 * answers false.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace Purchases
{
    internal class AppleSubscriptionChecker : ISubscriptionChecker
    {
        private IAppleConfiguration _appleConfiguration;
        private AppleReceipt _receipt;

        public AppleSubscriptionChecker(IAppleConfiguration appleConfiguration)
        {
            _appleConfiguration = appleConfiguration;
            loadReceipt();
        }

        private void loadReceipt()
        {

        }

        /// <summary>
        /// False while no receipt is loaded; otherwise true if any in-app purchase entry for the id
        /// expires at or after the current UTC time, so an entry expiring at this exact moment
        /// still counts.
        /// </summary>
        public bool isSubscriptionActive(string productID)
        {
            if(_receipt == null)
                return false;

            DateTime now = DateTime.UtcNow;
            for (int i=0; i<_receipt.inAppPurchaseReceipts.Length; ++i)
            {
                var purchase = _receipt.inAppPurchaseReceipts[i];
                if (purchase.productID == productID && purchase.subscriptionExpirationDate >= now)
                {
                    UnityEngine.Debug.LogFormat("ACTIVE SUBSCRIPTION: {0}, purchasedTime={1}, expirationDate={2}, nowUtc+lapse={3}",
                        purchase.productID, purchase.purchaseDate, purchase.subscriptionExpirationDate, now);
                    return true;
                }
            }

            return false;
        }
    }

    internal class GoogleSubscriptionChecker : ISubscriptionChecker
    {
        private IStoreController _storeController;

        public GoogleSubscriptionChecker(IStoreController storeController)
        {
            _storeController = storeController;
        }

        /// <summary>
        /// Any receipt counts as active and no expiry date is checked. An id the controller does
        /// not know logs an error and returns false.
        /// </summary>
        public bool isSubscriptionActive(string productID)
        {
            var product = _storeController.products.WithID(productID);
            if (product != null)
            {
                UnityEngine.Debug.LogFormat("subscriptionProduct: productID={0}, hasReceipt={1}", productID, product.hasReceipt);
                return product.hasReceipt;
            }
            UnityEngine.Debug.LogErrorFormat("subscriptionProductNotFound: productID={0}", productID);
            return false;
        }
    }

    internal class StubSubscriptionChecker : ISubscriptionChecker
    {
        public bool isSubscriptionActive(string productID)
        {
            return false;
        }
    }
}
