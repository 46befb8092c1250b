/*
 * Defines a presenter for close, ask, connect and id-based buy presses.
 */
using Engine;

namespace Kitchen
{
    public interface IBuyEnergyPresenter : IWindowPresenter
    {
        void closePressed();

        void askEnergyPressed();

        void connectPressed();

        void buyPressed(int id);
    }
}
