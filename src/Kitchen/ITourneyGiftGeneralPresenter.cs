/*
 * Defines the base presenter that three gift presenters extend: close, get, and sprite lookup by
 * id key.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface ITourneyGiftGeneralPresenter : IWindowPresenter
    {
        void closePressed();

        void getPressed();

        Sprite getImage(string idKey);
    }
}
