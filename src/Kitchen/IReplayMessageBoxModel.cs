/*
 * Defines an observable replay box model whose only operation is close.
 */
using Engine;

namespace Kitchen
{
    public interface IReplayMessageBoxModel : IWindowModel, IObservable
    {
        void close();
    }
}
