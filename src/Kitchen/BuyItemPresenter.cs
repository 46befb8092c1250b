/*
 * Forwards each button of the buy-item window to the BuyItemModel that init gets by a cast; model
 * exposes it so the view can read the item.
 */
using Engine;

namespace Kitchen
{
	public class BuyItemPresenter : IBuyItemPresenter
	{
		private BuyItemModel _model;
		public BuyItemModel model { get { return _model; } }

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (BuyItemModel) model;
		}

		public void destroy()
		{
		}

		public void buyPremiumPressed()
		{
			_model.buyPremium();
		}

		public void buyPressed()
		{
			_model.buy();
		}

		public void askPressed()
		{
			_model.ask();
		}

		public void closePressed()
		{
			_model.close();
		}
	}
}
