/*
 * Defines a presenter that receives close, privacy and terms presses for the agreement popup.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IAgreementPopupPresenter : IWindowPresenter
    {
        void closePressed();

        void privacyPressed();

        void termsPressed();
    }
}
