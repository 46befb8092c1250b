/*
 * Supplies the gift window with its friends list and social login. It turns the user's app friends
 * into list entries and drops friends matched by certain sent-gift entries. The list is sorted by
 * level from highest to lowest, and close and login requests are passed on to the model and social
 * manager.
 */
using System.Collections.Generic;
using System.Linq;
using app;
using Engine;
using Models;
using Social;
using utils;
using Zenject;

namespace Kitchen
{
    public class GiftWindowPresenter : IGiftWindowPresenter
    {
        [Inject] private ISocialManager _socManager;
        private IGiftWindowModel _model;

        public IGiftWindowModel model
        {
            get { return _model; }
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IGiftWindowModel) model;
        }

        public bool isFbConnected
        {
            get { return _socManager.isLoggedIn; }
        }

        public void destroy()
        {
        }

        public List<FriendListData> getFriendsData()
        {
            // Sorts highest level first: levels 5, 12 and 3 become 12, 5 and 3.
            return getFriendListData(Game.instance.user.appFriends, true)
                .OrderByDescending(x => x.level)
                .ToList();
        }

        private List<FriendListData> getFriendListData(List<BaseUser> array, bool isApp)
        {
            List<FriendListData> result = new List<FriendListData>();
            if (array != null)
            {
                foreach (BaseUser friend in array)
                {
                    FriendListData friendData = new FriendListData
                    {
                        level = isApp ? friend.level + 1 : -1,
                        iconUrl = friend.bigImageUrl,
                        name = friend.firstname + " " + friend.lastname,
                        id = friend.uid,
                        gender = friend.gender
                    };
                    result.Add(friendData);
                }
            }

            // A friend is removed when a sent-gift entry has both "i" and "t", its "i" equals the
            // friend's id and its "t" is "7". Entries missing either key are skipped.
            foreach (LitJson.JsonData gift in Game.instance.user.sendGift)
            {
                if (gift != null && JsonDataAdapter.hasOwnProperty(gift, "i") && JsonDataAdapter.hasOwnProperty(gift, "t"))
                {
                    FriendListData giftedFriend = result.Find(listData => listData.id == gift["i"].ToString());
                    if (giftedFriend != null && gift["t"].ToString() == "7")
                    {
                        result.Remove(giftedFriend);
                    }
                }
            }

            return result;
        }

        public void connectFbPressed(System.Action<bool> callback)
        {
            _socManager.login(callback);
        }

        public void closePressed(bool openInvite)
        {
            _model.close(openInvite);
        }
    }
}
