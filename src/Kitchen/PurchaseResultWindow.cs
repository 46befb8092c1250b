/*
 * Window that joins the purchase result model, view and presenter.
 */
using Engine;

namespace Kitchen
{
    public class PurchaseResultWindow : Window
    {
        public PurchaseResultWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
