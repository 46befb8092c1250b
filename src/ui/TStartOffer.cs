using UnityEngine;

namespace ui
{
	/// <summary>
	/// The start offer button of the offers panel, shown for the active offer action.
	/// </summary>
	public class TStartOffer : MonoBehaviour
	{
		public static TStartOffer instance { get; private set; }

		private void Awake()
		{
			instance = this;
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		public void initStartOffer(string key)
		{
			gameObject.SetActive(true);
		}

		public void hide()
		{
			gameObject.SetActive(false);
		}
	}
}
