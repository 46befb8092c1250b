/*
 * Passes the model's MESSAGE text to the view's label and turns the view's close press into the
 * model's close, which closes the window with no result.
 */
using Engine;

namespace Kitchen
{
	public class NoConnectionPresenter : INoConnectionPresenter
	{
		private INoConnectionModel _model;
		private NoConnectionView _view;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (INoConnectionModel)model;
			_view = (NoConnectionView)view;
			_model.OnChanged += OnChanged;
		}

		private void OnChanged(string fieldName, object oldValue, object newValue)
		{
			if (fieldName == NoConnectionModel.MESSAGE)
			{
				_view.setMessage((string)newValue);
			}
		}

		public void closePressed()
		{
			_model.close();
		}

		public void destroy()
		{
			_model.OnChanged -= OnChanged;
		}
	}
}
