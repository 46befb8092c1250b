/*
 * Builds the list of users to show as avatars on the building's floors, and publishes it through
 * OnChanged under field_setAvatarsInfo. A rebuild runs whenever Game raises
 * "friendsProgressUpdate". For each floor it reads a level range from the game XML and collects
 * the first friend at each level, plus the player at their own level, tagging each with the floor
 * index. The list is trimmed to ten avatars, and the local MUser is always kept.
 */
using Models;
using System;
using System.Collections.Generic;
using System.Xml;
using Xmls;
using Zenject;
using Engine;
using app;
using utils;

namespace mapLib
{
    public class TBuildingNavigation : IObservable
    {
        public const string field_setAvatarsInfo = "setAvatarsInfo";

        [Inject]
        private GameXmlWrapper _gameXml;
        [Inject]
        private ILog _log;
        private readonly BaseUser _user;
        public Action<string, object, object> OnChanged { get; set; }

        private int _avatarsQty = 10; //avatarsCount

        public int id;
        public int minLevel;
        public int maxLevel;
        public int bonusLevel;

        private int _currentFloorNum;
        public int currentFloorNumber { get { return _currentFloorNum; } }

        private int _floorsCount;
        public int floorsCount { get { return _floorsCount; } }
        private List<BaseUser> _friendsInfo;
        /// <summary>
        /// Subscribes to Game's change event for the object's lifetime, and nothing here
        /// unsubscribes.
        /// </summary>
        public TBuildingNavigation(IMUser user)
        {
            _user = (BaseUser)user;
            Game.instance.OnChanged += onFriendsProgressUpdate;
        }
        
        private void onFriendsProgressUpdate(string type, object arg2, object arg3)
        {
            if (type == "friendsProgressUpdate")
                searchFriendsProgress();
        }

        public virtual void init(int floorsCount)
        {
            _floorsCount = floorsCount;
            // The current floor starts at the top index, which equals floorsCount.
            _currentFloorNum = _floorsCount;
        }
        
        public void searchFriendsProgress()
        {
            _friendsInfo = new List<BaseUser>();

            for (int i = 0; i < _floorsCount; i++)
            {
                XmlNode floor = _gameXml.getFloor(i);
                // minLevel and maxLevel are public fields, and each pass overwrites them, so
                // afterwards they hold the last floor's range.
                minLevel = XmlDataAdapter.attrAsInt(floor, "minLevel");
                maxLevel = XmlDataAdapter.attrAsInt(floor, "maxLevel");

                for (int level = minLevel; level <= maxLevel; level++)
                {
                    List<BaseUser> friends;
                    // Friend lists are keyed by level as a string. Only the first friend at each
                    // level is used, so each list found must have at least one entry.
                    if (Game.instance.friendsMapProgress.TryGetValue(level.ToString(), out friends))
                    {
                        BaseUser friend = friends[0];
                        friend.currentFloor = i;
                        _friendsInfo.Add(friend);
                    }

                    if (Game.instance.user.level == level)
                    {
                        Game.instance.user.currentFloor = i;
                        _friendsInfo.Add(_user);
                    }
                }
            }
            setAvatarsInfo();
        }

        public void changePlayerInfo()
        {

        }

        private void setAvatarsInfo()
        {
            List<BaseUser> resultFriends = _friendsInfo;

            // Above ten entries, the earliest non-MUser entries are dropped until ten remain. For
            // example, with 13 entries and the MUser at index 1, indexes 0, 2 and 3 are dropped.
            if (_friendsInfo.Count>_avatarsQty)
            {
                resultFriends = new List<BaseUser>();
                int reducer = _friendsInfo.Count - 10;
                int friendsCount = _friendsInfo.Count;

                for (int i = 0; i < friendsCount; i++)
                {
                    if (_friendsInfo[i] is MUser|| reducer == 0)
                    {
                        resultFriends.Add(_friendsInfo[i]);
                    }
                    else
                    {
                        reducer--;
                    }
                }
            }
            WindowModelHelper.safeCall(OnChanged, field_setAvatarsInfo, resultFriends);
        }
    }
}
