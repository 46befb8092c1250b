/*
 * Defines a presenter exposing its model, key price and unlock price, both unlock routes, and
 * navigation to unfinished levels.
 */
using Engine;
using mapLib;
using UnityEngine;

namespace Kitchen
{
    public interface IStopBlockpostPresenter : IWindowPresenter
    {
        void goTounfinishedLevels();

        IStopBlockpostModel Model { get; }

        int getKeyPrice();

        void UnlockForKeys();

        void UnlockForCrystals();

        int GetUnlockPrice();
    }
}
