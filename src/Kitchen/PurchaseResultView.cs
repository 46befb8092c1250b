/*
 * Shows a purchase result: one flag picks both the localized title key and the message key,
 * success or failed, and the close button forwards to the presenter.
 */
using app;
using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class PurchaseResultView : MonoBehaviour, IWindowView
    {
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _message;

        private IPurchaseResultPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IPurchaseResultPresenter)presenter;
        }

        public void showResult(bool success)
        {
            // For example, showResult(false) uses PURCHASE_FAILED_TITLE and PURCHASE_FAILED_TEXT.
            _title.text = Game.instance.getText(success ? "PURCHASE_SUCCESS_TITLE" : "PURCHASE_FAILED_TITLE");
            _message.text = Game.instance.getText(success ? "PURCHASE_SUCCESS_TEXT" : "PURCHASE_FAILED_TEXT");
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
