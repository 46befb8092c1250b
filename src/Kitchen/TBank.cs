/*
 * A window type that hands its three parts to Window and adds nothing.
 */
using Engine;

namespace Kitchen
{
    public class TBank : Window
    {
        public TBank(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
