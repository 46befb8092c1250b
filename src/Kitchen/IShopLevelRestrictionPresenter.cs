/*
 * Defines a presenter with a single ClosePressed handler.
 */
using Engine;

namespace Kitchen
{
    public interface IShopLevelRestrictionPresenter : IWindowPresenter
    {
        void ClosePressed();
    }
}
