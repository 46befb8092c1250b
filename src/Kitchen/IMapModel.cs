/*
 * Defines an observable map model with a single backToMenu action.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IMapModel : IWindowModel, IObservable
    {
        void backToMenu();
    }
}
