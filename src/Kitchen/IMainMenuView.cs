/*
 * Defines a map view that shows or deletes maps, hides the login button, and scrolls by direction
 * with an optional floor index defaulting to -1.
 */
using Engine;
using mapLib;

namespace Kitchen
{
    public interface IMainMenuView : IWindowView
    {

        void showMap(TMap map);

        void deleteCurrentMap();

        void scrollMap(ScrollMapDirection scrollDirection, int activeFloorIndex = -1);

        void hideFbLogInButton();
    }
}
