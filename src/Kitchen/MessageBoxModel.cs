using System;
using Engine;

namespace Kitchen
{
	/// <summary>
	/// A message with a title and one button; the window's callback gets "ok" for the button and "cancel" for the close.
	/// A box that cannot be closed only reports the choice and stays.
	/// </summary>
	public class MessageBoxModel : IMessageBoxModel
	{
		public const string DATA = "data";
		public const string DISABLE_CLOSE = "disableClose";

		private readonly IUIManager _uiManager;
		private bool _disableClose;

		public Action<string, object, object> OnChanged { get; set; }

		public MessageBoxModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		public bool disableClose
		{
			get { return _disableClose; }
			set
			{
				_disableClose = value;
				WindowModelHelper.safeCall(OnChanged, DISABLE_CLOSE, null, value);
			}
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void closeByTap()
		{
			close(true);
		}

		public void setData(string title, string message, string buttonText)
		{
			WindowModelHelper.safeCall(OnChanged, DATA, null, new[] { title, message, buttonText });
		}

		public void close(bool isCanceled)
		{
			var result = isCanceled ? "cancel" : "ok";
			if (_disableClose)
			{
				_uiManager.sendWindowResult(this, result);
			}
			else
			{
				_uiManager.closeWindow(this, result);
			}
		}
	}
}
