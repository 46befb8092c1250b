/*
 * Defines a presenter for close and to-shop presses.
 */
using Engine;

namespace Kitchen
{
    public interface INewTechnicsPresenter : IWindowPresenter
    {
        void closePressed();

        void toShopPressed();
    }
}
