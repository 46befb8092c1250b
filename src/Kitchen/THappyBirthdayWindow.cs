/*
 * Passes its model, view and presenter to Window unchanged and adds nothing else.
 */
using Engine;

namespace Kitchen
{
    public class THappyBirthdayWindow : Window
    {
        public THappyBirthdayWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
