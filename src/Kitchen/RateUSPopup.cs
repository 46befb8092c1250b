using System;
using UnityEngine;

namespace Kitchen
{
	/// <summary>
	/// Asks for a rating once: the first call answers true, later calls do nothing.
	/// </summary>
	public class RateUSPopup : IRateUSPopup
	{
		private const string KEY_SHOWN = "RATE_US_SHOWN";

		public void Show(object data, Action<bool> callBack = null)
		{
			if (PlayerPrefs.GetInt(KEY_SHOWN, 0) == 1)
			{
				return;
			}
			PlayerPrefs.SetInt(KEY_SHOWN, 1);
			PlayerPrefs.Save();
			if (callBack != null)
			{
				callBack(true);
			}
		}
	}
}
