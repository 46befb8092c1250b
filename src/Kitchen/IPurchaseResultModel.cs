/*
 * Observable purchase-result model: setData takes the success flag, close ends the window.
 */
using Engine;

namespace Kitchen
{
    public interface IPurchaseResultModel : IWindowModel, IObservable
    {
        void setData(bool success);

        void close();
    }
}
