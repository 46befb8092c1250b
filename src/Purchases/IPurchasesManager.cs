/*
 * Declares a wrapper over Unity IAP products. init takes a user id, product ids and a validation
 * url; the price getters take an XML model and a fallback price string.
 */
using UnityEngine.Purchasing;

using System.Xml;


namespace Purchases
{
	public interface IPurchasesManager
    {
		void init(string userId, ProductID[] productsIDs, string validationUrl);
		Product GetProduct(string productID);
		string GetProductPrice(XmlNode model, string defaultPrice);
		string GetOldProductPrice(XmlNode model, string defaultPrice);
		bool isSubscriptionActive(string productID);
		void Buy(string productID);
		void setTesterAccounts(string[] testerAccounts);
		void updateSignature(string signatureKey);
	}
}
