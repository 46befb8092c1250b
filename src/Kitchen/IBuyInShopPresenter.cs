/*
 * Defines a presenter forwarding close and buy actions.
 */
using Engine;

namespace Kitchen
{
    public interface IBuyInShopPresenter : IWindowPresenter
    {
        void closePressed();
        void BuyItem();
    }
}
