/*
 * Drives in-app purchases through Unity IAP: init prepares the validation queue, validator and
 * queue processor, then rebuilds the store catalogue when the product list changes and starts
 * UnityPurchasing, which answers through OnInitialized or OnInitializeFailed. Buy checks
 * connectivity and pings the validation server before asking the store controller to purchase. The
 * store reports each purchase to ProcessPurchase, which parses the receipt, writes it as JSON into
 * the persistent validation queue and starts the queue processor. The processor validates queued
 * receipts on the server and calls back ProductBought or TransactionFailed, which update the
 * active-subscription list and raise the serialized success and fail events.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using externalLib;
using Purchases.Validators;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using UnityEngine.Serialization;
using Zenject;
using utils;

namespace Purchases
{
    /// <summary>
    /// Acts as the IStoreListener handed to UnityPurchasing.Initialize, so the store calls
    /// OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed on this instance.
    /// </summary>
    public class PurchasesManager : MonoBehaviour, IStoreListener, IPurchasesManager
    {
        /// <summary>
        /// Raised with product id, transaction id and the sandbox flag that the queue processor
        /// gets from the sandbox detector.
        /// </summary>
        [Serializable]
        public class PurchaseProcessingSuccessEvent : UnityEngine.Events.UnityEvent<string, string, bool>
        {
        }

        /// <summary>
        /// Raised with product id and a text reason, which comes from the store's failure enum, the
        /// validator result ("invalid payment") or the local checks in Buy and ProcessPurchase.
        /// </summary>
        [Serializable]
        public class PurchaseProcessingFailEvent : UnityEngine.Events.UnityEvent<string, string>
        {
        }

        /// <summary>
        /// FormerlySerializedAs keeps listeners wired in scenes or prefabs that were saved under
        /// the old field name.
        /// </summary>
        [FormerlySerializedAs("onPurchaseSucceeded")] 
        [SerializeField]
        private PurchaseProcessingSuccessEvent _onPurchaseSucceeded = new PurchaseProcessingSuccessEvent();

        [FormerlySerializedAs("onPurchaseFailed")] 
        [SerializeField]
        private PurchaseProcessingFailEvent _onPurchaseFailed = new PurchaseProcessingFailEvent();

        /// <summary>
        /// Invoked with true on store initialization success and false on failure; it may be left
        /// null.
        /// </summary>
        public Action<bool> onInitManager;
        
        private ConfigurationBuilder _builder;
        private IStoreController _storeController;
        private IExtensionProvider _storeExtensionProvider;
        private IAppleConfiguration _appleConfiguration;
        /// <summary>
        /// Products with a non-empty store id, as filtered by init; used to build the store
        /// catalogue and to look up the product type in activateSubscription and
        /// checkSubscriptions.
        /// </summary>
        private List<ProductID> _productsIDs = new List<ProductID>();
        /// <summary>
        /// Store ids of subscriptions taken as active; rebuilt by checkSubscriptions after store
        /// initialization and extended by activateSubscription after each validated purchase, with
        /// no duplicates.
        /// </summary>
        private List<string> _activeSubscriptions = new List<string>();

        
        /// <summary>
        /// Filled by Zenject field injection, so init must not run before injection has happened.
        /// </summary>
        [Inject] private IValidationQueue _validationQueue;
        [Inject] private IPurchaseValidator _purchaseValidator;
        [Inject] private IValidationQueueProcessor _validationQueueProcessor;
        [Inject] private SandboxDetector _sandboxDetector;


        public PurchaseProcessingSuccessEvent onPurchaseSucceeded { get { return _onPurchaseSucceeded; } set { _onPurchaseSucceeded = value; } }

        public PurchaseProcessingFailEvent onPurchaseFailed { get { return _onPurchaseFailed; } set { _onPurchaseFailed = value; } }

        /// <summary>
        /// True only after OnInitialized has stored both the controller and the extension provider;
        /// init resets both to null when the product list changes.
        /// </summary>
        public bool IsInit
        {
            get
            {
                return _storeController != null && _storeExtensionProvider != null;
            }
        }
        
        /// <summary>
        /// Re-initializes the store only when the new list differs from the stored one; an equal
        /// list leaves the current store connection and subscription list untouched. The queue,
        /// validator and processor callbacks are set on every call. Entries whose store id is null
        /// or empty are dropped.
        /// </summary>
        public void init(string userId, ProductID[] productsIDs, string validatorUrl)
        {
            _validationQueue.init();
            _purchaseValidator.init(userId, validatorUrl);
            _validationQueueProcessor.setCallbacks(ProductBought, TransactionFailed);
            
            Debug.Log("productsIDs :: " + productsIDs.Length);
            
            if (isProductsDifferentFromCurrent(productsIDs))
            {
                _productsIDs.Clear();

                for (int i = 0; i < productsIDs.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(productsIDs[i].getStoreId()))
                    {
                        _productsIDs.Add(productsIDs[i]);
                    }
                }

                // Clearing the controller fields makes IsInit false, so Init below builds a fresh
                // configuration instead of returning early.
                _activeSubscriptions.Clear();

                _storeController = null;
                _storeExtensionProvider = null;

                Init();
                return;
            }
            
           
        }
        
         public void setTesterAccounts(string[] testerAccounts)
        {
            _sandboxDetector.setTesterAccount(testerAccounts);
        }

        public void updateSignature(string signatureKey)
        {
            _purchaseValidator.updateSignature(signatureKey);
        }

        /// <summary>
        /// Every product is registered under this store name in Init.
        /// </summary>
        private string getStore()
        {
            return "GooglePlay";
        }

        /// <summary>
        /// Returns at once when already initialized. Each product is added with its store id as
        /// both the product id and the store-specific id; UnityPurchasing.Initialize then completes
        /// asynchronously through the IStoreListener callbacks.
        /// </summary>
        private void Init()
        {
            if (IsInit)
                return;

            // _builder is kept because OnInitialized reads the Apple configuration from it.
            _builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            
            int prodCount = _productsIDs.Count;
            for (int i = 0; i < prodCount; ++i)
            {
                var prod = _productsIDs[i];
                var pr_id = prod.getStoreId();
                _builder.AddProduct(pr_id, prod.type, new IDs() { { pr_id, this.getStore() } });
            }
            
            UnityPurchasing.Initialize(this, _builder);
        }

        /// <summary>
        /// Returns null and logs an error when the store isn't initialized; when initialized it
        /// returns whatever products.WithID gives, which is null for an id the store does not know.
        /// </summary>
        public Product GetProduct(string productID)
        {
            if (IsInit)
            {
                return _storeController.products.WithID(productID);
            }
            Debug.LogErrorFormat("Purchasing product was not found for id {0}", productID);

            return null;
        }

        /// <summary>
        /// Reads the product id from the model's purchase_id attribute and applies the price
        /// fallbacks of GetPriceByProductID.
        /// </summary>
        public string GetProductPrice(XmlNode model, string defaultPrice = "")
        {
            string purchaseID = utils.XmlDataAdapter.attrAsString(model, "purchase_id");
            return GetPriceByProductID(purchaseID, model, defaultPrice);
        }

        /// <summary>
        /// Same lookup as GetProductPrice but keyed by the old_purchase_id attribute; the fallbacks
        /// still read the model's price attribute.
        /// </summary>
        public string GetOldProductPrice(XmlNode model, string defaultPrice = "")
        {
            string purchaseID = utils.XmlDataAdapter.attrAsString(model, "old_purchase_id");
            return GetPriceByProductID(purchaseID, model, defaultPrice);
        }

        /// <summary>
        /// Falls back in three steps: the store's localized price string when initialized and the
        /// id is known, else "USD " plus defaultPrice, else "USD " plus the model's price
        /// attribute. For example, with the store not ready and defaultPrice "4.99" the result is
        /// "USD 4.99"; with defaultPrice empty and price="1.99" on the node it is "USD 1.99".
        /// </summary>
        private string GetPriceByProductID(string productID, XmlNode model, string defaultPrice = "")
        {
            Product product = IsInit ? _storeController.products.WithID(productID) : null;

            if (product != null)
            {
                string price = product.metadata.localizedPriceString;
                Debug.Log(product.metadata.localizedPrice + " < product : " + productID + " | price : " + product.metadata.isoCurrencyCode);
                return price;
            }

            if (!string.IsNullOrEmpty(defaultPrice))
            {
                Debug.Log("product " + productID + " | default price : USD " + defaultPrice);
                return "USD " + defaultPrice;
            }

            Debug.Log("product " + productID + " | xml price : USD " + XmlDataAdapter.attrAsString(model, "price"));
            return "USD " + XmlDataAdapter.attrAsString(model, "price");
        }

        /// <summary>
        /// Answers from the cached list only, with no store call, so it returns false for every id
        /// until OnInitialized has run checkSubscriptions.
        /// </summary>
        public bool isSubscriptionActive(string productID)
        {
            return _activeSubscriptions.Contains(productID);
        }

        /// <summary>
        /// Runs asynchronously: the purchase logic runs inside OnlineChecker's callback, then the
        /// validator ping must return a null or empty error before the purchase starts. Each
        /// failure path reports through TransactionFailed with a reason such as "not initialized",
        /// "PING: ..." or "product not found"; a successful purchase reports later through
        /// ProcessPurchase and the queue.
        /// </summary>
        public void Buy(string productID)
        {
            OnlineChecker.checkOnline(() =>
            {
                if (IsInit)
                {
                    PingValidationServer(error =>
                    {
                        if (string.IsNullOrEmpty(error))
                        {
                            var product = _storeController.products.WithID(productID);
                            if (product != null && product.availableToPurchase)
                            {
                                _storeController.InitiatePurchase(product);
                            }
                            else
                            {
                                TransactionFailed(productID, product == null ? "product not found" : "not available for purchase");
                            }
                        }
                        else
                        {
                            TransactionFailed(productID, "PING: " + error);
                        }
                    });
                }
                else
                {
                    TransactionFailed(productID, "not initialized");
                }
            }, true, null);
        }

        private void PingValidationServer(Action<string> onDoneHandler)
        {
            _purchaseValidator.PingValidationServer(onDoneHandler);
        }

        /// <summary>
        /// Success callback given to the queue processor; a validated subscription is added to the
        /// active list before listeners hear of it, so isSubscriptionActive is already true inside
        /// their handlers.
        /// </summary>
        private void ProductBought(string productId, string transactionID, bool isSandbox)
        {
            activateSubscription(productId);
            Debug.LogFormat("PRODUCT_BOUGHT: productId={0}, transactionID={1}", productId, transactionID);
            onPurchaseSucceeded.Invoke(productId, transactionID, isSandbox);
        }

        /// <summary>
        /// Also the queue processor's fail callback, so server-rejected receipts and local failures
        /// reach the same event.
        /// </summary>
        public void TransactionFailed(string productId, string descr)
        {
            Debug.LogFormat("TRANSACTION_FAILED: productId={0}, descr={1}", productId, descr);
            onPurchaseFailed.Invoke(productId, descr);
        }

        /// <summary>
        /// Returns false for a null array, and true when the counts differ or any new entry has no
        /// ProductID.Equals match in the stored list. For example, stored [a, b] against new [b, a]
        /// is not different, while [a, b] against [a, c] is.
        /// </summary>
        private bool isProductsDifferentFromCurrent(ProductID[] productsIDs)
        {
           if (productsIDs == null)
               return false;

           if (_productsIDs == null)
               return true;

           int oldCount = _productsIDs.Count;
           int newCount = productsIDs.Length;

           if (oldCount != newCount)
               return true;

           for (int i = 0; i < newCount; i++)
           {
               ProductID newPr = productsIDs[i];
               if (_productsIDs.Find(x => x.Equals(newPr)) == null)
                   return true;
           }

            return false;
        }

        /// <summary>
        /// Stores the controller and extensions, rebuilds the active-subscription list from store
        /// receipts, then starts the queue processor so receipts still in the queue directory get
        /// validated.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("Purchasing manager is inited");
            // Listeners run before the controller is stored, so IsInit is still false inside this
            // callback.
            if(onInitManager!=null)
                onInitManager(true);

            this._storeController = controller;
            this._storeExtensionProvider = extensions;
            _appleConfiguration = _builder.Configure<IAppleConfiguration>();
            

            checkSubscriptions();
            _validationQueueProcessor.start();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if(onInitManager != null)
                onInitManager(false);
            Debug.LogErrorFormat( "PurchasesManager.OnInitializeFailed error={0}", error);

        }

        /// <summary>
        /// Hands the receipt to the disk-backed validation queue and returns Complete in every
        /// path, including parse failures and exceptions; the server verdict arrives later through
        /// the queue processor's callbacks, not from this method. The subscription flag passed to
        /// Parse later selects the subscribe action code in the validator.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product purchasedProduct = e.purchasedProduct;
            Debug.LogFormat("PurchasesManager.ProcessPurchase. ProductID={0}, Type={1}, AvailableToPurchase={2}", 
                purchasedProduct.definition.id, purchasedProduct.definition.type, purchasedProduct.availableToPurchase);
            try
            {
                PurchaseReceipt purchaseReceipt = PurchaseReceipt.Parse(purchasedProduct.receipt, purchasedProduct.definition.id, purchasedProduct.definition.type == ProductType.Subscription);
                if (purchaseReceipt != null)
                {
                    // Stored as JSON so the processor can rebuild the PurchaseReceipt with
                    // Json.ToObject, even in a later session.
                    var jsonReceipt = Json.ToJson(purchaseReceipt);

                    _validationQueue.addElement(jsonReceipt);
                    _validationQueueProcessor.start();
                }
                else
                {
                    TransactionFailed(purchasedProduct.definition.id, string.Format("Error while parsing receipt for product {0}", purchasedProduct.definition.id));
                }

                Debug.LogFormat("PurchasesManager.ProcessPurchase return {0} successfully for {1}", PurchaseProcessingResult.Pending, purchasedProduct.definition.id);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("PurchasesManager.ProcessPurchase exception was caught. Msg={0}, StackTrace={1}", ex.Message, ex.StackTrace);
                TransactionFailed(purchasedProduct.definition.id, string.Format("Exception while parsing receipt for product {0}", purchasedProduct.definition.id));
            }
            Debug.LogFormat("PurchasesManager.ProcessPurchase return {0} successfully for {1}", PurchaseProcessingResult.Complete, purchasedProduct.definition.id);
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Store-reported failures, such as a user cancel, go to the fail event with the enum name
        /// as the reason.
        /// </summary>
        public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
        {
            Debug.LogErrorFormat("PurchasesManager.OnPurchaseFailed product ID={0}, Reason={1}", i.definition.id, p);
            TransactionFailed(i.definition.id, p.ToString());
        }


        /// <summary>
        /// Starts from an empty list and adds each Subscription-type product that the checker
        /// reports active; products of other types are not checked.
        /// </summary>
        private void checkSubscriptions()
        {
            _activeSubscriptions.Clear();
            ISubscriptionChecker checker = createChecker();

            int prodCount = _productsIDs.Count;
            for (int i = 0; i < prodCount; ++i)
            {
                var prod = _productsIDs[i];
                if (prod.type == ProductType.Subscription)
                {
                    string pr_id = prod.getStoreId();
                    if (checker.isSubscriptionActive(pr_id) && !_activeSubscriptions.Contains(pr_id))
                    {
                        _activeSubscriptions.Add(pr_id);
                    }
                }
            }

            for (int i = 0; i < _activeSubscriptions.Count; ++i)
            {
                Debug.LogFormat("activeSubscription: i={0}, id={1}", i, _activeSubscriptions[i]);
            }
        }

        /// <summary>
        /// Always the Google Play checker, which treats any product holding a receipt as an active
        /// subscription.
        /// </summary>
        private ISubscriptionChecker createChecker()
        {
            return  new GoogleSubscriptionChecker(_storeController);
        }

        /// <summary>
        /// Adds the id only when it matches a known product of Subscription type; an unknown id
        /// logs an error, an already active one logs and is not added twice, and non-subscription
        /// products are ignored.
        /// </summary>
        public void activateSubscription(string productID)
        {
            ProductID productIDObj = _productsIDs.Find(x => x.getStoreId() == productID);
            if (productIDObj != null)
            {
                if (productIDObj.type == ProductType.Subscription)
                {
                    if (!_activeSubscriptions.Contains(productID))
                    {
                        _activeSubscriptions.Add(productID);
                    }
                    else
                    {
                        Debug.LogFormat("Subscription is already active: {0}", productID);
                    }
                }
            }
            else
            {
                Debug.LogErrorFormat("Product not found: {0}", productID);
            }
        }
    }
}
