/*
 * Defines a failed-level model set from start data and a kitchen result, offering replay, shop,
 * invite, recipe trial by XML node, challenge by uid and close. fbLogin answers through a bool
 * callback, and level, challenge uid, connection state and start data are readable.
 */
using Engine;
using kitchenLib;
using System;
using System.Xml;

namespace Kitchen
{
    public interface IFailLevelModel : IWindowModel, IObservable
    {
        void replay();

        void shop();

        void invite();

        void tryRecipe(XmlNode model);

        void challengeFriend(string uid);

        void close();

        void setLevelData(StartKitchenData startKitchenData, KitchenResult kitchenRes);

        void fbLogin(System.Action<bool> callback);
        bool isFbConnected { get; }

        int level { get; }
        string challengeUid { get; }

        StartKitchenData startKitchenData { get; }
    }
}
