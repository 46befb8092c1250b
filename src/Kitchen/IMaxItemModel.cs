/*
 * Defines an observable max-item model whose only operation is close.
 */
using Engine;


namespace Kitchen
{
    public interface IMaxItemModel : IWindowModel, IObservable
    {
        void close();
    }
}
