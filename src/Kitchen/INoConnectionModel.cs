/*
 * Defines an observable no-connection model whose only operation is close.
 */
using Engine;


namespace Kitchen
{
    public interface INoConnectionModel : IWindowModel, IObservable
    {
        void close();
       
    }
}
