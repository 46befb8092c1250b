/*
 * Defines a presenter exposing its model, a close press and an animation-completed notice.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface ITransitionScreenPresenter : IWindowPresenter
    {
        void closePressed();
        
        ITransitionScreenModel model { get; }

        void onAnimationCompleted();
    }
}
