/*
 * Defines a game window model that also extends IWindowExtraModel. It holds settable start data
 * and an initialized flag, and offers pause, application pause, finish by kitchen result, module
 * init and star transform setup.
 */
using Engine;
using kitchenLib;
using System;
using UnityEngine;

namespace Kitchen
{
    public interface IMainGameModel : IWindowModel, IObservable, IWindowExtraModel
    {
        StartKitchenData startData { get; set; }

        void pause();

        void setApplicationPause(bool pause);

        void kitchenFinished(KitchenResult kitchenResult);

        void InitModule();

        bool initialized { get; set; }

        void InitStarTransforms(Transform[] transforms);
    }
}
