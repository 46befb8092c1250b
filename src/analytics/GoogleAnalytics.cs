using UnityEngine;

namespace analytics
{
	/// <summary>
	/// Google Analytics events; headless, each event is written to the log.
	/// </summary>
	public static class GoogleAnalytics
	{
		public static void sendGa(string category, string action, string label, int value)
		{
			Debug.LogFormat("GoogleAnalytics :: {0} / {1} / {2} / {3}", category, action, label, value);
		}
	}
}
