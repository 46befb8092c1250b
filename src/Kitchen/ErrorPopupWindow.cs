/*
 * Joins the error popup's model, view and presenter into one base Window.
 */
using Engine;

namespace Kitchen
{
    public class ErrorPopupWindow : Window
    {
        public ErrorPopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
