/*
 * Shows the connection error text it is given and forwards its close button to the presenter set
 * in init.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	public class NoConnectionView : MonoBehaviour, IWindowView
	{
		[SerializeField] private Text _messageText;

		private INoConnectionPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (INoConnectionPresenter)presenter;
		}

		public void setMessage(string message)
		{
			_messageText.text = message;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}
	}
}
