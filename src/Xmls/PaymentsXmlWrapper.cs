/*
 * Reads payments.xml and finds payment entries by purchase id or by offer id.
 */
using System.Collections.Generic;
using System.Xml;
using Engine.Cache;
using utils;

namespace Xmls
{
	public class PaymentsXmlWrapper : XmlWrapper
	{
		public PaymentsXmlWrapper(IFileCache fileCache) : base(fileCache, "payments.xml")
		{
		}

		public void load()
		{
			read();
		}

		public List<XmlNode> getPayments()
		{
			// Returns null instead of throwing when load has not run.
			return root?.getChildrenOfType("payment");
		}

		public XmlNode getPaymentByPurchaseId(string purchaseId)
		{
			// Matches either the current or the old purchase id.
			return root.findChild(x => x.attrAsString("purchase_id") == purchaseId || x.attrAsString("old_purchase_id") == purchaseId);
		}

		public XmlNode getOfferById(string id)
		{
			return root.findChild(x => x.attrAsString("file") == "offers" && x.attrAsString("id") == id);
		}
	}
}
