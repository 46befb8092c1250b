using mapLib;
using Models;
using UnityEngine;

namespace app
{
	// a chef standing on a floor of the map who gives the player his help reward
	public class ChefInMap : MonoBehaviour
	{
		[SerializeField] private int _id = 0;
		[SerializeField] private ChefInMapView _view = null;

		private MCharacter _model;

		public int ID
		{
			get { return _id; }
		}

		public void SetModel(MCharacter character)
		{
			_model = character;
			gameObject.SetActive(character != null);
			if (character == null)
				return;
			_view.OnClick = onClick;
			_view.Idle();
		}

		public void activateGiftAnimation()
		{
			_view.Action();
		}

		private void onClick()
		{
			_view.bubbleText.text = _model.hint;
			_view.ShowBubble(null);
		}
	}
}
