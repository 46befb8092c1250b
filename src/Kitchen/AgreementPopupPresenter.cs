/*
 * Presenter for the agreement popup: init stores the window model, and each button handler
 * forwards its press to the matching close, privacy or terms call on it.
 */
namespace Kitchen {
    public class AgreementPopupPresenter : IAgreementPopupPresenter {
        private IAgreementPopupModel _model;

        public void init(Engine.IWindowModel model, Engine.IWindowView view) {
            _model = (IAgreementPopupModel)model;
        }

        public void closePressed() {
            _model.close();
        }

        public void privacyPressed() {
            _model.showPrivacy();
        }

        public void termsPressed() {
            _model.showTerms();
        }

        public void destroy() {
        }
    }
}
