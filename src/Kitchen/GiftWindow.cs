/*
 * Window type for the gift screen, built from a model, view and presenter.
 */
using app;
using Engine;
using ui;

namespace Kitchen
{
    public class GiftWindow : Window
    {
        public GiftWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view,
            presenter)
        {
        }
    }
}
