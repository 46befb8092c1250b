/*
 * Shows the time-ended or the guests-ended panel by the model's timeEndedState, plus the continue
 * price, when Unity calls Start. The state is read once, so it reflects whatever setData stored
 * before the view started.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	public class TContinuationView : MonoBehaviour, IWindowView
	{
		[SerializeField] private GameObject _timeEndedPanel;
		[SerializeField] private GameObject _guestsEndedPanel;
		[SerializeField] private Text _price;

		private TContinuationPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (TContinuationPresenter) presenter;
		}

		private void Start()
		{
			_timeEndedPanel.SetActive(_presenter.model.timeEndedState);
			_guestsEndedPanel.SetActive(!_presenter.model.timeEndedState);
			_price.text = _presenter.model.price.ToString();
		}

		public void OkPressed()
		{
			_presenter.OkPressed();
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}
	}
}
