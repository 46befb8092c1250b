/*
 * Unity component for the agreement popup that keeps the presenter passed to init and relays each
 * close, privacy and terms press to it.
 */
using UnityEngine;

namespace Kitchen {
    public class AgreementPopupView : MonoBehaviour, Engine.IWindowView {
        private IAgreementPopupPresenter _presenter;

        public GameObject getGameObject() {
            return gameObject;
        }

        public void init(Engine.IWindowPresenter presenter) {
            // This must run before any press handler, or _presenter is still null.
            _presenter = (IAgreementPopupPresenter)presenter;
        }

        public void closePressed() {
            _presenter.closePressed();
        }

        public void privacyPressed() {
            _presenter.privacyPressed();
        }

        public void termsPressed() {
            _presenter.termsPressed();
        }
    }
}
