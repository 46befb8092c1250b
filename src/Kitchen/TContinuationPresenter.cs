/*
 * Forwards OK to Confirm and close to close on the concrete continuation model, which it also
 * exposes so the view can read its state and price.
 */
using Engine;

namespace Kitchen
{
	public class TContinuationPresenter : ITContinuationPresenter
	{
		private TContinuationModel _model;
		public TContinuationModel model { get { return _model; } }

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (TContinuationModel) model;
		}

		public void destroy()
		{
		}

		public void OkPressed()
		{
			_model.Confirm();
		}

		public void closePressed()
		{
			_model.close();
		}
	}
}
