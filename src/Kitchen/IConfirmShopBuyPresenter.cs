/*
 * Defines a presenter whose single close press carries a buy-confirmed flag.
 */
using Engine;

namespace Kitchen
{
    public interface IConfirmShopBuyPresenter : IWindowPresenter
    {
        void closePressed(bool buyConfirmed);
    }
}
