/*
 * A window type that hands its three parts to Window and adds nothing.
 */
using Engine;

namespace Kitchen
{
    public class TBuyEnergy : Window
    {
        public TBuyEnergy(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
