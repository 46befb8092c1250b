/*
 * Defines a presenter with a single close-press handler.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IKeyInfoPopupPresenter : IWindowPresenter
    {
        void closePressed();
    }
}
