/*
 * Supplies action definitions to the shared action/offer reward parsing by looking up the payment
 * id in the actions XML.
 */
using System.Xml;
using Xmls;
using Zenject;

namespace Payments
{
	public class ActionsRewardParser: ActionsAndOffersRewardParser
	{
		[Inject]
		private readonly ActionsXmlWrapper _actionsXml;
		
		protected override XmlNode getData(string paymentId)
		{
			return _actionsXml.getAction(paymentId);
		}
	}
}
