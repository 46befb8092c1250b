/*
 * Fills the buy-item texts from the presenter's model and turns a buy tap into a premium or a
 * plain purchase, chosen by the model's premium flag.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	public class BuyItemView : MonoBehaviour, IWindowView
	{
		[SerializeField] private Text _name;
		[SerializeField] private Text _about;
		[SerializeField] private Text _price;
		[SerializeField] private Text _count;

		private BuyItemPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (BuyItemPresenter) presenter;
		}

		/// <summary>
		/// Reads the model in Start, so init must have set the presenter before Unity starts this
		/// component.
		/// </summary>
		private void Start()
		{
			itemsLib.ItemData item = _presenter.model.item;
			_name.text = item.name;
			_about.text = item.about;
			// Money wins when it is above zero: money 0 and gold 5 show "5".
			_price.text = (item.money > 0 ? item.money : item.gold).ToString();
			_count.text = "x" + item.count;
		}

		public void buyPressed()
		{
			if (_presenter.model.premium)
			{
				_presenter.buyPremiumPressed();
			}
			else
			{
				_presenter.buyPressed();
			}
		}

		public void askPressed()
		{
			_presenter.askPressed();
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}
	}
}
