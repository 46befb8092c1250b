using System;
using Engine;
using Engine.Localization;

namespace Kitchen
{
	/// <summary>
	/// Tells the player that an online action cannot be done: no network at all, or a network but no answer from the server.
	/// </summary>
	public class NoConnectionModel : INoConnectionModel
	{
		public const string MESSAGE = "message";

		private readonly IUIManager _uiManager;
		private readonly ILocalization _localization;

		public Action<string, object, object> OnChanged { get; set; }

		public NoConnectionModel(IUIManager uiManager, ILocalization localization)
		{
			_uiManager = uiManager;
			_localization = localization;
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void closeByTap()
		{
			close();
		}

		public void setData(bool isNetworkReachable)
		{
			WindowModelHelper.safeCall(OnChanged, MESSAGE, null, _localization[isNetworkReachable ? "SERVER_ERROR" : "CONNECTION_ERROR"]);
		}

		public void close()
		{
			_uiManager.closeWindow(this, null);
		}
	}
}
