using System.Xml;
using Engine.Cache;
using LitJson;

namespace Xmls
{
	public class SpecialOffersWrapper : XmlWrapper
	{
		public SpecialOffersWrapper(IFileCache fileCache) : base(fileCache, "special_offers.xml")
		{
		}

		public void load()
		{
			read();
		}

		/// <summary>
		/// {"bn": attributes of the first benefit element (c: reward multiplier...)}; "bn" is empty when there is none.
		/// </summary>
		public JsonData getNextBenefitData()
		{
			var benefit = new JsonData();
			benefit.SetJsonType(JsonType.Object);
			var node = root.FirstChild;
			if (node != null)
			{
				foreach (XmlAttribute attr in node.Attributes)
				{
					benefit[attr.Name] = attr.Value;
				}
			}
			var res = new JsonData();
			res["bn"] = benefit;
			return res;
		}
	}
}
