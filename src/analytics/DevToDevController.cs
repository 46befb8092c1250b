using System.Collections.Generic;
using DevToDev;

namespace analytics
{
	/// <summary>
	/// The game's analytics events, handed to the DevToDev SDK.
	/// </summary>
	public class DevToDevController
	{
		public static readonly DevToDevController instance = new DevToDevController();

		public void customEvent(string eventName, CustomEventParams eventParams = null)
		{
			Analytics.CustomEvent(eventName, eventParams ?? new CustomEventParams());
		}

		/// <summary>
		/// A social post of the given type ("typeFbPost1" ...).
		/// </summary>
		public void postEvent(string postType)
		{
			CustomEventParams eventParams = new CustomEventParams();
			eventParams.AddParam("type", postType);
			customEvent("FbPost", eventParams);
		}

		public void inAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, Dictionary<string, int> resources)
		{
			Analytics.InAppPurchase(purchaseId, purchaseType, purchaseAmount, resources);
		}
	}
}
