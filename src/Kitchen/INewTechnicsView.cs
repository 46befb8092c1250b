/*
 * Defines a view declaring the same close and to-shop handlers as its presenter.
 */
using Engine;

namespace Kitchen
{
    public interface INewTechnicsView : IWindowView
    {
        void closePressed();

        void toShopPressed();
    }
}
