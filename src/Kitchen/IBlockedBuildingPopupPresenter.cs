/*
 * Defines a presenter with a single close operation for the blocked-building popup.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IBlockedBuildingPopupPresenter : IWindowPresenter
    {
        void close();
    }
}
