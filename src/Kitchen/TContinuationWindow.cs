/*
 * Passes its model, view and presenter to Window unchanged and adds nothing else.
 */
using Engine;

namespace Kitchen
{
    public class TContinuationWindow : Window
    {
        public TContinuationWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
