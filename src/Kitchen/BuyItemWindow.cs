/*
 * Joins the buy-item model, view and presenter into one base Window.
 */
using Engine;

namespace Kitchen
{
    public class BuyItemWindow : Window
    {
        public BuyItemWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
