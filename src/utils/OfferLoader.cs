using System;
using Background;

namespace utils
{
	/// <summary>
	/// Prepares the assets of the active dynamic offer before its window opens. The offers carry no
	/// downloadable pictures here (actions.xml gives only the id), so the assets are ready at once.
	/// </summary>
	public class OfferLoader
	{
		private string _serverUrl;

		public OfferAssets offerAssets { get; private set; }

		public void setServerUrl(string serverUrl)
		{
			_serverUrl = serverUrl;
		}

		public void load(Action onComplete)
		{
			offerAssets = new OfferAssets();
			onComplete();
		}
	}
}
