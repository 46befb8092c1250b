/*
 * Window that binds a warning-update model, view and presenter and adds nothing to the base
 * Window.
 */
using Engine;

namespace Kitchen
{
    public class WarningUpdateWindow : Window
    {
        public WarningUpdateWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
