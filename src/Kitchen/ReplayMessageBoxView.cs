/*
 * Gives the replay hint window its game object and passes its close action to the presenter cast
 * in init.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
	public class ReplayMessageBoxView : MonoBehaviour, IWindowView
	{
		private IReplayMessageBoxPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IReplayMessageBoxPresenter)presenter;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}
	}
}
