/*
 * Relays between the message box model and its view. DATA brings the title, message and button
 * text in that order, and DISABLE_CLOSE hides or shows the close button. The close button reports
 * a cancel and the main button an ok.
 */
using Engine;

namespace Kitchen
{
	public class MessageBoxPresenter : IMessageBoxPresenter
	{
		private IMessageBoxModel _model;
		private MessageBoxView _view;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IMessageBoxModel)model;
			_view = (MessageBoxView)view;
			_model.OnChanged += OnChanged;
		}

		private void OnChanged(string fieldName, object oldValue, object newValue)
		{
			switch (fieldName)
			{
				case MessageBoxModel.DATA:
					var texts = (string[])newValue;
					_view.setTexts(texts[0], texts[1], texts[2]);
					break;
				case MessageBoxModel.DISABLE_CLOSE:
					_view.setCloseEnabled(!(bool)newValue);
					break;
			}
		}

		public void closePressed()
		{
			_model.close(true);
		}

		public void nextPressed()
		{
			_model.close(false);
		}

		public void destroy()
		{
			_model.OnChanged -= OnChanged;
		}
	}
}
