/*
 * Defines a model set with a scene name, window type, untyped data and a bool animation callback,
 * with close, window removal and an animation-completed notice.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface ITransitionScreenModel : IWindowModel, IObservable
    {
        void setData(string sceneName, Type winType, object data, Action<bool> animPlayedCallback);
        void close();
        void removeWindow();
        void onAnimationCompleted();
    }
}
