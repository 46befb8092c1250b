/*
 * Shows the failed level's number and the earned gold, read once in Start, and sends the replay,
 * shop, invite and close buttons to the presenter.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	public class FailLevelView : MonoBehaviour, IWindowView
	{
		[SerializeField] private Text _levelText;
		[SerializeField] private Text _earnMoneyCount;

		private FailLevelPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (FailLevelPresenter) presenter;
		}

		private void Start()
		{
			// Needs the concrete FailLevelModel; any other IFailLevelModel makes this cast throw.
			FailLevelModel model = (FailLevelModel) _presenter.model;
			// Shown one higher, so level 4 reads "5".
			_levelText.text = (model.level + 1).ToString();
			_earnMoneyCount.text = model.kitchenResult.gold.ToString();
		}

		public void replayPressed()
		{
			_presenter.replayPressed();
		}

		public void shopPressed()
		{
			_presenter.shopPressed();
		}

		public void invitePressed()
		{
			_presenter.invitePressed();
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}
	}
}
