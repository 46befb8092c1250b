/*
 * Unity view of the message box: it writes three texts into its labels and shows or hides its
 * close button, and its button handlers forward to the presenter set in init.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	public class MessageBoxView : MonoBehaviour, IWindowView
	{
		[SerializeField] private Text _titleText;
		[SerializeField] private Text _messageText;
		[SerializeField] private Text _buttonText;
		[SerializeField] private Button _closeButton;

		private IMessageBoxPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IMessageBoxPresenter)presenter;
		}

		public void setTexts(string title, string message, string buttonText)
		{
			_titleText.text = title;
			_messageText.text = message;
			// A null button text becomes empty, which clears the label; the title and message are
			// written as given.
			_buttonText.text = buttonText ?? string.Empty;
		}

		public void setCloseEnabled(bool enabled)
		{
			_closeButton.gameObject.SetActive(enabled);
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}

		public void nextPressed()
		{
			_presenter.nextPressed();
		}
	}
}
