using Engine.Localization;
using UnityEngine;

namespace Kitchen
{
	/// <summary>
	/// The "N-pay" bank offer icon of the top panel, shown while the offer is active for a logged-in player.
	/// </summary>
	public class BankNPayIcon : MonoBehaviour
	{
		public static BankNPayIcon instance { get; private set; }

		private void Awake()
		{
			instance = this;
			gameObject.SetActive(false);
		}

		public void initialize(ILanguageSource languageSource)
		{
			gameObject.SetActive(true);
		}

		public void destroy()
		{
			instance = null;
			Destroy(gameObject);
		}
	}
}
