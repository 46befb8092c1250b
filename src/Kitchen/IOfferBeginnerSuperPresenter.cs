/*
 * Defines a presenter for close and for left and right buy presses that carry bundle pack data.
 */
using Engine;
using Models;
using UnityEngine;

namespace Kitchen
{
    public interface IOfferBeginnerSuperPresenter : IWindowPresenter
    {
        void closePressed();

        void buyLeftPressed(BundlePackData packData);
        void buyRightPressed(BundlePackData packData);
    }
}
