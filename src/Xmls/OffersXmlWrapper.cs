/*
 * Reads offers.xml and finds offers by id. It also builds a JSON object of the active offers from
 * the entries that SOfferCatalog.setOfferData adds.
 */
using System.Collections.Generic;
using System.Xml;
using Engine.Cache;
using LitJson;
using utils;

namespace Xmls
{
	public class OffersXmlWrapper : XmlWrapper
	{
		public OffersXmlWrapper(IFileCache fileCache) : base(fileCache, "offers.xml")
		{
		}

		public void load()
		{
			read();
		}

		public XmlNode getOffer(string id)
		{
			return root.findChild(x => x.attrAsString("id") == id);
		}

		public List<XmlNode> getOffers()
		{
			return root.getChildrenOfType("offer");
		}

		/// <summary>
		/// The offers with status 1, keyed by id, in the server's offer form; null when none is active.
		/// </summary>
		public JsonData getActiveActionsList()
		{
			var actions = new Dictionary<int, JsonData>();
			foreach (var offer in getOffers())
			{
				if (offer.attrAsInt("status") == 1)
				{
					// Each active offer goes to setOfferData with its id, which adds entries to
					// the shared dictionary through ref.
					Server.SOfferCatalog.setOfferData(offer.attrAsInt("id"), offer, ref actions);
				}
			}
			if (actions.Count == 0)
			{
				return null;
			}
			var res = new JsonData();
			res.SetJsonType(JsonType.Object);
			foreach (var action in actions)
			{
				// Integer keys become string property names, as JSON objects require.
				res[action.Key.ToString()] = action.Value;
			}
			return res;
		}
	}
}
