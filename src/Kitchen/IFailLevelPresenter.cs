/*
 * Defines a presenter receiving replay, shop, invite, recipe-trial, challenge and close presses,
 * with the XML node or uid as argument.
 */
using Engine;
using kitchenLib;
using System.Xml;

namespace Kitchen
{
    public interface IFailLevelPresenter : IWindowPresenter
    {
        void replayPressed();
        void shopPressed();
        void invitePressed();

        void tryRecipePressed(XmlNode model);
        void challengeFriendPressed(string uid);
        void closePressed();
    }
}
