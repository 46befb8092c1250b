/*
 * Defines a presenter for close and buy presses by purchase id.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IOfferBeginnersKitPresenter : IWindowPresenter
    {
        void closePressed();

        void buyPressed(string purchaseId);
    }
}
