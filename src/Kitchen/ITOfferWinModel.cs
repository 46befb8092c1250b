/*
 * Defines a model that buys by purchase id and exposes user action JSON and offer assets, with
 * close.
 */
using Background;
using Engine;
using Models;
using System;
using utils;

namespace Kitchen
{
    public interface ITOfferWinModel : IWindowModel, IObservable
    {
        void buy(string purchseId);

        void close();

        LitJson.JsonData userAction { get; }

        OfferAssets offerAssets { get; }
    }
}
