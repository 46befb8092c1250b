/*
 * Defines a presenter for shape selection by product id and for closing.
 */
using Engine;

namespace Kitchen
{
    public interface ICookiesShapePresenter : IWindowPresenter
    {
        void shapePressed(int prodId);
        void closePressed();
    }
}
