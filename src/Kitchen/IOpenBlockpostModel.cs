/*
 * Defines an observable model whose only action is close with a cancel flag.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IOpenBlockpostModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);
    }
}
