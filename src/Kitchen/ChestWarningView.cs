/*
 * Shows the star count against what the chest requires and forwards the close button through the
 * presenter.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	public class ChestWarningView : MonoBehaviour, IWindowView
	{
		[SerializeField] private Text _starsCount;

		private ChestWarningPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (ChestWarningPresenter) presenter;
		}

		private void Start()
		{
			// Read once in Start, so setData must run before it: 7 stars of 10 show "7/10".
			_starsCount.text = _presenter.model.stars + "/" + _presenter.model.needStars;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}
	}
}
