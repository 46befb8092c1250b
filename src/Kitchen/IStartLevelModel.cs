/*
 * Defines a level-start model set from start data, where play takes an array of booster XML nodes.
 * Other actions cover shop, invite, recipe trial, premium food purchase, challenge by uid and
 * close. fbLogin answers through a bool callback, and level, challenge uid, connection state and
 * rewards per star count are readable.
 */
using Engine;
using kitchenLib;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kitchen
{
    public interface IStartLevelModel : IWindowModel, IObservable
    {
        void play(XmlNode[] boosters);

        void shop();

        void invite();

        void tryRecipe(XmlNode model);

        void buyPremiumFood(XmlNode model);

        void challengeFriend(string uid);

        void close();

        void setData(StartKitchenData startKitchenData);

        void fbLogin(System.Action<bool> callback);

        bool isFbConnected { get; }
        int level { get; }
        string challengeUid { get; }

        List<RewardData> getRewards(int stars);
    }
}
