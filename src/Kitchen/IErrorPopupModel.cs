/*
 * Defines an observable error popup model whose only operation is close.
 */
using Engine;

namespace Kitchen
{
    public interface IErrorPopupModel : IWindowModel, IObservable
    {
        void close();
    }
}
