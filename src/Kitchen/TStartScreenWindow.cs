/*
 * Start-screen window; its constructor only forwards model, view and presenter to the base Window.
 */
using Engine;

namespace Kitchen
{
    public class TStartScreenWindow : Window
    {
        public TStartScreenWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter)
            : base(model, view, presenter)
        {
        }
    }
}
