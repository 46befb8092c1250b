/*
 * Defines a view that shows a kitchen from start data and receives the kitchen result.
 */
using Engine;
using kitchenLib;
using UnityEngine;

namespace Kitchen
{
    public interface IMainGameView : IWindowView
    {
        void showKitchen(StartKitchenData modelStartData);
        void kitchenFinished(KitchenResult kitchenResult);
    }
}
