/*
 * Start-level window; it only passes model, view and presenter to the base Window.
 */
using Engine;

namespace Kitchen
{
    public class StartLevelWindow : Window
    {
        public StartLevelWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter)
            : base(model, view, presenter)
        {
        }
    }
}
