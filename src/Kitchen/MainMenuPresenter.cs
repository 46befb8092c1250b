/*
 * Links the map navigator and social login to the main-menu view. init subscribes to the
 * navigator, shows its current map and hides the login button when the user is already logged in;
 * after that, navigator changes swap or scroll the map until destroy unsubscribes. Floor buttons
 * scroll one step and record the direction, reported scroll progress resets it, and shop and
 * start-screen requests go to the model.
 */
using Engine;
using mapLib;
using Social;

namespace Kitchen
{
    public class MainMenuPresenter : IMainMenuPresenter
    {
        private readonly TMapNavigator _mapNavigator;
        private readonly ISocialManager _socialManager;
        private IMainMenuModel _model;
        private IMainMenuView _view;

        /// <summary>
        /// Up after nextFloor, Down after prevFloor, None once scroll progress is reported.
        /// </summary>
        public ScrollMapDirection scrollDirection { get; set; }

        public MainMenuPresenter(TMapNavigator mapNavigator, ISocialManager socialManager)
        {
            _mapNavigator = mapNavigator;
            _socialManager = socialManager;
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IMainMenuModel) model;
            _view = (IMainMenuView) view;
            _mapNavigator.OnChanged += onNavigatorChanged;
            _view.showMap(_mapNavigator.currentMap);
            if (_socialManager.isLoggedIn)
            {
                _view.hideFbLogInButton();
            }
        }

        // Another map replaces the shown one; a floor asked for is scrolled to.
        private void onNavigatorChanged(string field, object oldValue, object newValue)
        {
            switch (field)
            {
                case TMapNavigator.field_currentMapId:
                    // The old map view is destroyed before the new one is created, so only one map
                    // stays under the container.
                    _view.deleteCurrentMap();
                    _view.showMap(_mapNavigator.currentMap);
                    break;
                case TMapNavigator.field_scrollMapToFloor:
                    // newValue is the floor index to scroll to.
                    _view.scrollMap(ScrollMapDirection.ToActiveFloor, (int) newValue);
                    break;
            }
        }

        public void destroy()
        {
            // Without this the navigator would keep calling into a destroyed view.
            _mapNavigator.OnChanged -= onNavigatorChanged;
        }

        public void prevFloor()
        {
            scrollDirection = ScrollMapDirection.Down;
            _view.scrollMap(scrollDirection);
        }

        public void nextFloor()
        {
            scrollDirection = ScrollMapDirection.Up;
            _view.scrollMap(scrollDirection);
        }

        public void activeFloor()
        {
            _mapNavigator.activeFloor();
        }

        public void mapScrollProgress(float progress)
        {
            scrollDirection = ScrollMapDirection.None;
        }

        public void fbLogin()
        {
            _socialManager.login(loggedIn =>
            {
                // A failed login leaves the button visible.
                if (loggedIn)
                {
                    _view.hideFbLogInButton();
                }
            });
        }

        public void fbLogOut()
        {
            _socialManager.logout();
        }

        public void shopPressed()
        {
            _model.openShop();
        }

        public int getLastOpenedFloor()
        {
            // Takes the x component of the navigator's value, truncated to int.
            return (int) _mapNavigator.getLastOpenedFloorId().x;
        }

        public int getActiveFloorId()
        {
            return _mapNavigator.getShowedFloorID();
        }

        public void ShowStartScreen()
        {
            _model.ShowStartScreen();
        }
    }
}
