/*
 * Casts the window model to ChestWarningModel, exposes it to the view and forwards the close press
 * to it.
 */
using Engine;

namespace Kitchen
{
	public class ChestWarningPresenter : IChestWarningPresenter
	{
		private ChestWarningModel _model;
		public ChestWarningModel model { get { return _model; } }

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (ChestWarningModel) model;
		}

		public void destroy()
		{
		}

		public void closePressed()
		{
			_model.close();
		}
	}
}
