/*
 * A window type that passes its model, view and presenter to Window unchanged.
 */
using Engine;

namespace Kitchen
{
    public class TReplayMessageBoxWindow : Window
    {
        public TReplayMessageBoxWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
