/*
 * Ties a model, view and presenter into one window without extra behaviour.
 */
using Engine;

namespace Kitchen
{
    public class MergePopupWindow : Window
    {
        public MergePopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
