/*
 * Defines a presenter for buy presses by purchase id and for close.
 */
using Engine;

namespace Kitchen
{
    public interface ITOfferWinPresenter : IWindowPresenter
    {
        void buyPressed(string purchseId);

        void closePressed();
    }
}
