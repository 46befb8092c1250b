/*
 * Defines a menu presenter for floor navigation, float map scroll progress, fbLogin and fbLogOut,
 * shop, destroy, last-opened and active floor queries, and a settable scroll direction.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IMainMenuPresenter : IWindowPresenter
    {
        void prevFloor();
        void nextFloor();
        void activeFloor();
        void mapScrollProgress(float progress);
        void fbLogin();
        void fbLogOut();
        void destroy();
        void shopPressed();
        int getLastOpenedFloor();
        int getActiveFloorId();
        ScrollMapDirection scrollDirection { get; set; }
        void ShowStartScreen();
    }
}
