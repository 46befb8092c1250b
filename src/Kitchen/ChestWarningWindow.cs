/*
 * Joins the chest-warning model, view and presenter into one base Window.
 */
using Engine;

namespace Kitchen
{
    public class ChestWarningWindow : Window
    {
        public ChestWarningWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
