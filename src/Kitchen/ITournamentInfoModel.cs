/*
 * Defines an observable tournament info model whose only operation is close.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface ITournamentInfoModel : IWindowModel, IObservable
    {
        void close();
    }
}
