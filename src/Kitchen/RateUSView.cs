/*
 * Gives the rate-us window's close and rate actions to its presenter. In the shown model, rating
 * opens the store page and closes the window.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
	public class RateUSView : MonoBehaviour, IWindowView
	{
		private IRateUSPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IRateUSPresenter)presenter;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}

		public void ratePressed()
		{
			_presenter.SetPlayerRateUS();
		}
	}
}
