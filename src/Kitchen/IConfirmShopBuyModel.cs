/*
 * Defines a model fed a price struct; close reports whether the purchase was confirmed.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IConfirmShopBuyModel : IWindowModel, IObservable
    {
        void setData(ConfirmShopBuyStruct confirmData);

        void close(bool buyConfirmed);
    }
}
