/*
 * Defines a presenter for next, share, shop, invite and close presses, an end-level check, and a
 * list of friend data.
 */
using Engine;
using kitchenLib;
using System.Collections.Generic;

namespace Kitchen
{
    public interface IFinishLevelPresenter : IWindowPresenter
    {
        void nextPressed();
        void SharePressed();
        void shopPressed();
        void invitePressed();
        void closePressed();
        void endLevelCheck();

        List<FriendListData> getFriendsData();
    }
}
