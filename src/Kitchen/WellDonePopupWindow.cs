/*
 * Window that binds a well-done popup model, view and presenter and adds nothing to the base
 * Window.
 */
using Engine;

namespace Kitchen
{
    public class WellDonePopupWindow : Window
    {
        public WellDonePopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
