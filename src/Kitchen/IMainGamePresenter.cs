/*
 * Defines a presenter relaying pause, application pause, kitchen finish and star transforms, plus
 * a notice that initialization succeeded.
 */
using Engine;
using kitchenLib;
using UnityEngine;

namespace Kitchen
{
    public interface IMainGamePresenter : IWindowPresenter
    {
        void pausePressed();

        void setApplicationPause(bool pause);

        void kitchenFinished(KitchenResult kitchenResult);

        void InitializedSuccessfully();

        void InitStarTransforms(Transform[] transforms);
    }
}
