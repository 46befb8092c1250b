/*
 * Joins the key info popup's model, view and presenter into one Window.
 */
using Engine;

namespace Kitchen
{
    public class KeyInfoPopupWindow : Window
    {
        public KeyInfoPopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
