/*
 * Defines an observable model with open-info and close actions.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IResultTourneyModel : IWindowModel, IObservable
    {
        void openInfo();

        void close();
    }
}
