/*
 * Supplies offer definitions to the shared action/offer reward parsing by looking up the payment
 * id in the offers XML.
 */
using System.Xml;
using Xmls;
using Zenject;

namespace Payments
{
	public class OffersRewardParser: ActionsAndOffersRewardParser
	{
		[Inject]
		private readonly OffersXmlWrapper _offersXml;
		
		protected override XmlNode getData(string paymentId)
		{
			return _offersXml.getOffer(paymentId);
		}
	}
}
