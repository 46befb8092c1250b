// Stand-in for Unity IAP (UnityEngine.Purchasing): no store is reached, so every purchase answers unpaid (declined).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}

	public interface IAppleConfiguration
	{
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public class IDs : IEnumerable
	{
		private readonly Dictionary<string, string> _storeIds = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				_storeIds[store] = id;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _storeIds.GetEnumerator();
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	// The metadata Unity's editor store gives every product when no real store answers.
	public class ProductMetadata
	{
		public string localizedPriceString { get { return "$0.01"; } }
		public decimal localizedPrice { get { return 0.01m; } }
		public string isoCurrencyCode { get { return "USD"; } }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Every product reads as purchasable, whatever a store would say.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return receipt != null; } }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> _products;

		internal ProductCollection(List<Product> products)
		{
			_products = products;
		}

		public Product WithID(string id)
		{
			return _products.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class ConfigurationBuilder
	{
		private readonly StandardPurchasingModule _module;
		internal readonly List<Product> products = new List<Product>();

		private ConfigurationBuilder(StandardPurchasingModule module)
		{
			_module = module;
		}

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder(module);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// The store ids are ignored; each product keeps only its own id and type.
			products.Add(new Product(new ProductDefinition(id, type)));
			return this;
		}

		public T Configure<T>()
		{
			return (T)(object)_module;
		}
	}

	public static class UnityPurchasing
	{
		private static string _paidReceipt;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Both answers come back before Initialize returns, where Unity IAP answers later,
			// asynchronously.
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var controller = new StoreController(listener, builder.products);
			listener.OnInitialized(controller, controller);
		}

		// For tests only (nothing in the game or the host calls it): later purchases answer paid with this receipt,
		// which the game's own receipt validation still checks; null turns it back to unpaid.
		public static void testAnswerPaid(string receipt)
		{
			_paidReceipt = receipt;
		}

		private class StoreController : IStoreController, IExtensionProvider
		{
			private readonly IStoreListener _listener;

			public ProductCollection products { get; private set; }

			public StoreController(IStoreListener listener, List<Product> products)
			{
				_listener = listener;
				this.products = new ProductCollection(products);
			}

			public void InitiatePurchase(Product product)
			{
				Debug.Log("UnityPurchasing :: purchase of " + product.definition.id + (_paidReceipt == null ? " declined" : " paid (test)"));
				if (_paidReceipt == null)
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.receipt = _paidReceipt;
				// The result of ProcessPurchase is ignored, so answering Pending keeps nothing
				// open, whereas in Unity IAP the purchase would stay pending until confirmed.
				_listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public class StandardPurchasingModule : IAppleConfiguration
	{
		private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return _instance;
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class AppleInAppPurchaseReceipt
	{
		public string productID { get; private set; }
		public System.DateTime purchaseDate { get; private set; }
		public System.DateTime subscriptionExpirationDate { get; private set; }
	}

	public class AppleReceipt
	{
		public AppleInAppPurchaseReceipt[] inAppPurchaseReceipts { get; private set; }
	}
}
