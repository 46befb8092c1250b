using app;
using Engine;
using System;

namespace Kitchen
{
    // The location map of a building (scene "menu"): its floors and level doors, the shop and the start screen.
    public class MainMenuModel : IMainMenuModel
    {
        private readonly IUIManager _uiManager;

        public Action<string, object, object> OnChanged { get; set; }

        public MainMenuModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
        }

        public void openShop()
        {
            Game.instance.startShop();
        }

        public void ShowStartScreen()
        {
            _uiManager.showWindow(typeof(TStartScreenWindow), WINDOW_DEPTH.WINDOW_4, null, true);
        }
    }
}
