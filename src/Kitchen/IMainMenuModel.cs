/*
 * Defines a model that opens the shop or the start screen.
 */
using Engine;


namespace Kitchen
{
    public interface IMainMenuModel : IWindowModel, IObservable
    {
        void openShop();
        void ShowStartScreen();
    }
}
