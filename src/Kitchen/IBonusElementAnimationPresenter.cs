/*
 * Defines a presenter with one handler called when the animation finishes.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IBonusElementAnimationPresenter : IWindowPresenter
    {
        void finished();
    }
}
