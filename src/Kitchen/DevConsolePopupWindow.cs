/*
 * Joins the dev console popup's model, view and presenter into one Window.
 */
using Engine;

namespace Kitchen
{
    public class DevConsolePopupWindow : Window
    {
        public DevConsolePopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
