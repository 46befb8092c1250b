/*
 * Defines a presenter exposing its model and forwarding login, logout and game start.
 */
using Engine;

namespace Kitchen
{
    public interface IStartScreenPresenter : IWindowPresenter
    {
        void LogIn();
        void LogOut();
        void StartGame();
        IStartScreenModel model { get; }
    }
}
