/*
 * Window that joins the no-connection model, view and presenter.
 */
using Engine;

namespace Kitchen
{
    public class NoConnectionWindow : Window
    {
        public NoConnectionWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
