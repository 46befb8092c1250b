/*
 * Joins the chest-open model, view and presenter into one base Window.
 */
using Engine;

namespace Kitchen
{
    public class ChestOpenWindow : Window
    {
        public ChestOpenWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
