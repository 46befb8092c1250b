/*
 * Forwards the rate-us view's close and rate actions to the model; the model keeps no view.
 */
using Engine;

namespace Kitchen
{
	public class RateUSPresenter : IRateUSPresenter
	{
		private IRateUSModel _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IRateUSModel)model;
		}

		public void closePressed()
		{
			_model.close();
		}

		public void SetPlayerRateUS()
		{
			_model.SetPlayerRateUS();
		}

		public void destroy()
		{
		}
	}
}
