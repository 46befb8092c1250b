/*
 * Defines a finished-level model set from start data and a kitchen result, with next, share,
 * invite, challenge, close, end check and shop. The shop location id defaults to -1, and fbLogin
 * answers through a bool callback.
 */
using Engine;
using kitchenLib;
using System;

namespace Kitchen
{
    public interface IFinishLevelModel : IWindowModel, IObservable
    {
        void next();
        void Share();
        void close();
        void shop(int afterLocId = -1);
        void invite();
        void setLevelData(StartKitchenData startKitchenData, KitchenResult kitchenRes);
        void endLevelCheck();
        void fbLogin(System.Action<bool> callback);
        void challengeFriend(string uid);

        bool isFbConnected { get; }
        int level { get; }
        string challengeUid { get; }

        StartKitchenData startKitchenData { get; }
    }
}
