/*
 * Defines a model configured from item data and two flags that default to false, offering buy,
 * premium buy, ask and close.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IBuyItemModel : IWindowModel, IObservable
    {
        void buyPremium();

        void buy();

        void ask();

        void close();

        void setData(itemsLib.ItemData nowNeedItemDev, bool buyInLevel = false, bool premium = false);
    }
}
