/*
 * Defines a model set by item id, with BuyItem; close may pass the bought item and defaults to
 * null.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IBuyInShopModel : IWindowModel, IObservable
    {
        void close(MItem boughtItem = null);
        void setData(int itemId);
        void BuyItem();
    }
}
