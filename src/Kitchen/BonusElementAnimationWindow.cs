/*
 * Window class binding the bonus element animation's model, view and presenter.
 */
using Engine;

namespace Kitchen
{
    public class BonusElementAnimationWindow : Window
    {
        public BonusElementAnimationWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
