/*
 * Binds the settings model and view. It exposes the model so the view can read its start-up state.
 * Each button handler passes to one model method. LOGGED_IN_CHANGED events reach the view as a
 * bool that decides which connect button is shown. init must run before any handler, because every
 * one uses _model. destroy unsubscribes from OnChanged.
 */
using Engine;

namespace Kitchen
{
    public class SettingsWindowPresenter : ISettingsWindowPresenter
    {
        private ISettingsWindowModel _model;
        private SettingsWindowView _view;

        /// <summary>
        /// The view reads this in its Start, so init must already have stored the model.
        /// </summary>
        public ISettingsWindowModel model
        {
            get { return _model; }
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ISettingsWindowModel)model;
            _view = (SettingsWindowView)view;
            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object oldValue, object newValue)
        {
            if (field == SettingsWindowModel.LOGGED_IN_CHANGED)
            {
                // The model always raises this field with a bool, so the unboxing cast holds for
                // both the login and logout paths.
                _view.updateConnectButtons((bool)newValue);
            }
        }

        public void closePressed()
        {
            _model.close();
        }

        public void connectPressed()
        {
            _model.connect();
        }

        public void communityPressed()
        {
            _model.goCommunity();
        }

        public void chooseLangPressed()
        {
            _model.chooseLang();
        }

        public void supportPressed()
        {
            _model.goSupport();
        }

        public void privacyPressed()
        {
            _model.showPrivacy();
        }

        public void termsPressed()
        {
            _model.showTerms();
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }
    }
}
