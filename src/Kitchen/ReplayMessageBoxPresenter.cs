/*
 * Forwards the replay hint's close to the model. In the shown model, close also records that the
 * hint was seen.
 */
using Engine;

namespace Kitchen
{
	public class ReplayMessageBoxPresenter : IReplayMessageBoxPresenter
	{
		private IReplayMessageBoxModel _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IReplayMessageBoxModel)model;
		}

		public void closePressed()
		{
			_model.close();
		}

		public void destroy()
		{
		}
	}
}
