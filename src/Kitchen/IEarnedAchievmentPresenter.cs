/*
 * Defines a presenter with a single close-press handler.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IEarnedAchievmentPresenter : IWindowPresenter
    {
        void closePressed();
    }
}
