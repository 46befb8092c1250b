using UnityEngine;

namespace ui
{
	/// <summary>
	/// The dynamic offer button of the offers panel: shown while the player has an active dynamic action.
	/// </summary>
	public class TDynamicOffer : MonoBehaviour
	{
		public void initDynamicOffer()
		{
			gameObject.SetActive(app.Game.instance.user.activeActionsList.Count > 0);
		}
	}
}
