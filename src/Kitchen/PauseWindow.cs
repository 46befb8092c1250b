/*
 * Window that joins the pause model, view and presenter.
 */
using Engine;

namespace Kitchen
{
    public class PauseWindow : Window
    {
        public PauseWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
