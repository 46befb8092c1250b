/*
 * Casts the window model to ChestOpenModel, exposes it to the view and sends the close tap to its
 * close().
 */
using Engine;

namespace Kitchen
{
	public class ChestOpenPresenter : IChestOpenPresenter
	{
		private ChestOpenModel _model;
		public ChestOpenModel model { get { return _model; } }

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (ChestOpenModel) model;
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
