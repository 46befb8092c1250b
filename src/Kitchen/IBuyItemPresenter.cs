/*
 * Defines a presenter receiving premium buy, buy, ask and close presses.
 */
using UnityEngine;
using Engine;

namespace Kitchen
{
    public interface IBuyItemPresenter : IWindowPresenter
    {
        void buyPremiumPressed();

        void buyPressed();

        void askPressed();

        void closePressed();
    }
}
