/*
 * Connects the merge popup model to its view: a DATA change fills the merge panel, and close
 * passes the choice's type back to the model.
 */
using Engine;

namespace Kitchen
{
	public class MergePopupPresenter : IMergePopupPresenter
	{
		private IMergePopupModel _model;
		private MergePopupView _view;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IMergePopupModel)model;
			_view = (MergePopupView)view;
			_model.OnChanged += OnChanged;
		}

		private void OnChanged(string fieldName, object oldValue, object newValue)
		{
			if (fieldName == MergePopupModel.DATA)
			{
				_view.InitMergePanel((MergePopupData)newValue);
			}
		}

		public void close(string type)
		{
			_model.close(type);
		}

		public void destroy()
		{
			_model.OnChanged -= OnChanged;
		}
	}
}
