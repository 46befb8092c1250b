using System;
using Engine;
using UnityEngine;

namespace Kitchen
{
	/// <summary>
	/// Asks the player to rate the game; rating opens the game's page in the store.
	/// </summary>
	public class RateUSModel : IRateUSModel
	{
		private readonly IUIManager _uiManager;

		public Action<string, object, object> OnChanged { get; set; }

		public RateUSModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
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

		public void close()
		{
			_uiManager.closeWindow(this, null);
		}

		public void SetPlayerRateUS()
		{
			Application.OpenURL(AppConstants.STORE_PREFFIX + AppConstants.BUNDLE_ID);
			close();
		}
	}
}
