/*
 * Links StartScreenModel to StartScreenView. init stores both and assigns ModelChanged to the
 * model's OnChanged, replacing any earlier handler. Login changes update the login button state
 * and login failures toggle button interactivity, both from the bool payload. Other action names
 * are ignored.
 */
using Engine;

namespace Kitchen
{
    public class StartScreenPresenter : IStartScreenPresenter, IWindowPresenter
    {
        private IStartScreenModel _model;
        public IStartScreenModel model { get { return _model; } }

        private StartScreenView _view;
        public StartScreenView view { get { return _view; } }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IStartScreenModel)model;
            _model.OnChanged = ModelChanged;

            // The cast requires the view passed in to be a StartScreenView.
            _view = (StartScreenView) view;
        }

        /// <summary>
        /// data is the bool the model sent; newValue is always null for these actions.
        /// </summary>
        private void ModelChanged(string action, object data, object newValue)
        {
            switch (action)
            {
                case StartScreenAction.USER_LOGIN_CHANGED:
                    _view.UpdateFBLogButtonState((bool)data);
                    break;
                case StartScreenAction.TOGGLE_BUTTONS_INTERACTIBILITY:
                    _view.ToggleButtonsInteractability((bool) data);
                    break;
            }
        }

        public void destroy()
        {
        }

        public void StartGame()
        {
            _model.startGame();
        }

        public void LogIn()
        {
            _model.LogIn();
        }

        public void LogOut()
        {
            _model.LogOut();
        }
    }
}
