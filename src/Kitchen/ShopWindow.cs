/*
 * The shop window, which hands its model, view and presenter to the Window base.
 */
using Engine;

namespace Kitchen
{
    public class ShopWindow : Window
    {
        public ShopWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
