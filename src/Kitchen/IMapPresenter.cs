/*
 * Defines a presenter with a single back-press handler.
 */
using UnityEngine;
using mapLib;
using Engine;
using kitchenLib;

namespace Kitchen
{
    public interface IMapPresenter : IWindowPresenter
    {
        void backPressed();
    }
}
