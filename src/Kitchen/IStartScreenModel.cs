/*
 * Defines a model for close, game start, a login-state query, login and logout.
 */
using Engine;

namespace Kitchen
{
    public interface IStartScreenModel : IWindowModel, IObservable
    {
        void close();
        void startGame();
        bool IsLoggedIn();
        void LogIn();
        void LogOut();
    }
}
