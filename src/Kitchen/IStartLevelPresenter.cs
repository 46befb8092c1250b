/*
 * Defines a presenter for play with booster nodes, and for shop, invite, recipe trial, premium
 * food, uid challenge, close and connect presses, plus a friend data list.
 */
using Engine;
using kitchenLib;
using System.Collections.Generic;
using System.Xml;

namespace Kitchen
{
    public interface IStartLevelPresenter : IWindowPresenter
    {
        void playPressed(XmlNode[] boosters);

        void shopPressed();

        void invitePressed();

        void tryRecipePressed(XmlNode model);

        void buyPremiumFoodPressed(XmlNode model);

        void challengeFriendPressed(string uid);

        void closePressed();

        List<FriendListData> getFriendsData();

        void connectPressed();
    }
}
