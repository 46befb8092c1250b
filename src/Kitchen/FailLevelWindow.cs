/*
 * Joins the fail-level model, view and presenter into one base Window.
 */
using Engine;

namespace Kitchen
{
    public class FailLevelWindow : Window
    {
        public FailLevelWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
