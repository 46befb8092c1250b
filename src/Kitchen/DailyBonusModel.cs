/*
 * Drives the daily bonus window. setData takes the current day number from the server payload and
 * reads that week's bonus days from the daily bonus XML. It keeps a four-day window of fixed days
 * plus one randomly rolled day, then raises OnChanged so the presenter can fill the view. The same
 * call asks the server whether the bonus was already taken, which sets dailyBonusGot through
 * callbacks, and stores the day and time locally. When the player takes or closes, updateUser
 * grants the current day's reward to the user and to LocalServer unless dailyBonusGot is set, and
 * then the window closes.
 */
using app;
using Engine;
using Facebook.Unity;
using kitchenLib.uiLib;
using LitJson;
using Models;
using Net;
using notifications;
using Server;
using Social;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using utils;
using Zenject;
using Animations;

namespace Kitchen
{
    public class DailyBonusModel : IDailyBonusModel
    {
        [Inject] private readonly ILibrary _library;

        [Inject] private readonly ISocialManager _socManager;
        
        [Inject] private readonly FlashVars _flashVars;

        [Inject] private readonly Xmls.DailyBonusXmlWrapper _dailyBonusXmlWrapper;

        [Inject] private readonly Xmls.GameXmlWrapper _gameXML;

        [Inject] private readonly IServerFacade _serverFacade;

        [Inject] private readonly IMUser _user;

        [Inject] private readonly IQuestsManager _questsManager;

        [Inject] private readonly IPushNotificationManager _pushNotificationManager;

        /// <summary>
        /// The only dependency passed through the constructor; the injected fields are filled by
        /// Zenject after construction, so they are not usable inside the constructor.
        /// </summary>
        private readonly IUIManager _uiManager;

        public const string InitDailyBonus = "initDailyBonus";

        public const string InitRandomDailyBonus = "initRandomDailyBonus";

        public string error { get; private set; }

        public bool dailyBonusGot { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        private List<DailyBonusItemData> _dailyBonusItems = new List<DailyBonusItemData>();

        /// <summary>
        /// Candidate four-day windows, given as 1-based positions among the fixed days;
        /// findDayIndexes picks one and parseData trims the item list to it. Max covers positions 3
        /// to 6, mid 2 to 5 and min 1 to 4.
        /// </summary>
        private List<int> _maxDaysBorder = new List<int>() { 3, 4, 5, 6 };

        private List<int> _midDaysBorder = new List<int>() { 2, 3, 4, 5 };

        private List<int> _minDaysBorder = new List<int>() { 1, 2, 3, 4 };

        /// <summary>
        /// Day number from the server payload, defaulting to 1; it is matched against each XML
        /// day's id.
        /// </summary>
        private int _currentDayId;

        /// <summary>
        /// Reward granted by updateUser: the kept fixed day whose id equals _currentDayId, or the
        /// random day when none does.
        /// </summary>
        private DailyBonusItemData _currentDayItem;

        /// <summary>
        /// Set by parseData from a random-choice day whose roll hit a child; stays null if no such
        /// day resolves.
        /// </summary>
        private DailyBonusItemData _randomDailyBonusItem;

        /// <summary>
        /// Texture for the fallback sprite in getSprite.
        /// </summary>
        private Texture2D defaultTex;

        public DailyBonusModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {

        }
        public void setData(JsonData dailyBonusData)
        {
            // A payload without "d" is treated as day 1.
            _currentDayId = JsonDataAdapter.hasOwnProperty(dailyBonusData, "d") ? (int)dailyBonusData["d"] : 1;
            // Both quests advance by one each time the window receives data.
            _questsManager.UpdateQuest(new QuestUpdateData() { QuestName = QuestName.dailyBonus, QuestCount = 1 });
            _questsManager.UpdateQuest(new QuestUpdateData() { QuestName = QuestName.continuousPlaying, QuestCount = 1 });
            // Must run before the notifications below so the list and the random item are already
            // filled.
            parseData();

            // The whole payload goes as the middle argument so the view can read "d" itself.
            WindowModelHelper.safeCall(OnChanged, InitDailyBonus, dailyBonusData, _dailyBonusItems);
            WindowModelHelper.safeCall(OnChanged, InitRandomDailyBonus, dailyBonusData, _randomDailyBonusItem);

            // dailyBonusGot keeps its default false until a callback runs; the first callback
            // clears it, the second sets it and logs a warning.
            _serverFacade.receiveDailyBonus(_ =>
            {
                dailyBonusGot = false;
            }, s =>
            {
                dailyBonusGot = true;
                Debug.LogWarningFormat("Server said that you has already got a daily bonus :( ");
            });

            // The local "da" record is only updated when it already exists; it gets the current
            // day and the current UTC time in seconds as "drt".
            JsonData daData = (JsonData)LocalDataManager.getDataByKey("", "da");

            if (daData != null)
            {
                // Forces the object type so the keyed assignments below store properties on the
                // record.
                daData.SetJsonType(JsonType.Object);
                daData["d"] = _currentDayId;
                daData["drt"] = Utilities.TotalSeconds(DateTime.UtcNow);

                LocalDataManager.asyncDataUpdate("", "da", new Dictionary<string, object>() { { "da", daData } });
            }
        }

        /// <summary>
        /// Maps the random child's item id to the type the random-bonus popup uses to format its
        /// count: "money" becomes Money, "energy" becomes UnlimEnergy, and anything else becomes
        /// None.
        /// </summary>
        private RandomBonusItemType getItemType(string itemId)
        {
            RandomBonusItemType itemType = RandomBonusItemType.None;

            switch (itemId)
            {
                case "money":
                    itemType = RandomBonusItemType.Money;
                    break;
                case "energy":
                    itemType = RandomBonusItemType.UnlimEnergy;
                    break;
            }

            return itemType;
        }

        /// <summary>
        /// Inclusive at both ends, so a roll on a shared boundary goes to the earlier child; for
        /// example, 0.5 with ranges 0–0.5 and 0.5–1 picks the first.
        /// </summary>
        public bool IsBetween(float item, float start, float end)
        {
            return item >= start && item <= end;
        }

        private void parseData()
        {
            // Each node is one day of the week containing _currentDayId. Nodes with children are
            // random-choice days; the rest are fixed rewards.
            List<XmlNode> xmlNodeList = _dailyBonusXmlWrapper.GetDailyBonusesWeekByDay(_currentDayId);
            // Ids of fixed days only, in XML order; the random day is never added, so IndexOf
            // returns -1 for it.
            List<int> allDaysIds = new List<int>();

            foreach (XmlNode item in xmlNodeList)
            {
                if (item.HasChildNodes)
                {
                    XmlNode randomXml = null;
                    XmlNode itemInXML = null;

                    // One roll per random day, in the range 0 to 1; the children declare their
                    // share with rndMin and rndMax.
                    float rndWeight = UnityEngine.Random.Range(0.0f, 1.0f);

                    /* Random from XML */
                    for (int i = 0; i < item.ChildNodes.Count; i++)
                    {
                        randomXml = item.ChildNodes[i];

                        if (IsBetween(rndWeight, XmlDataAdapter.attrAsFloat(randomXml, "rndMin"), XmlDataAdapter.attrAsFloat(randomXml, "rndMax")))
                        {
                            itemInXML = randomXml;
                            break;
                        }
                    }

                    // No child range held the roll, for example because of gaps between the
                    // ranges; the day is skipped and _randomDailyBonusItem keeps any earlier
                    // value.
                    if (itemInXML == null)
                    {
                        Debug.LogFormat("randomXml == null / _currentDayId = {0}", _currentDayId);
                        continue;
                    }

                    string randomItemId = XmlDataAdapter.attrAsString(itemInXML, "item");

                    // Overwritten for each random day that resolves, so when there are several
                    // such days the last one wins.
                    _randomDailyBonusItem = new DailyBonusItemData()
                    {
                        dayId = XmlDataAdapter.attrAsInt(item, "id"),
                        dayItemId = randomItemId,
                        dayItemCount = XmlDataAdapter.attrAsInt(itemInXML, "count"),
                        dayItemSprite = this.getSprite(randomItemId),
                        dayItemType = getItemType(randomItemId)
                    };
                    continue;
                }

                string dayItemId = XmlDataAdapter.attrAsString(item, "item");
                string dayItemIcon = "";

                int itemNum = 0;

                // Numeric ids are booster items; their picture name in the game XML is preferred
                // for the sprite, otherwise the id itself names the sprite.
                if (Int32.TryParse(dayItemId, out itemNum))
                {
                    XmlNode gameNode = _gameXML.getBoosterItem(itemNum);

                    if (gameNode != null)
                    {
                        dayItemIcon = XmlDataAdapter.attrAsString(gameNode, "pic");
                    }
                }

                _dailyBonusItems.Add(new DailyBonusItemData()
                {
                    dayId = XmlDataAdapter.attrAsInt(item, "id"),
                    dayItemId = dayItemId,
                    dayItemCount = XmlDataAdapter.attrAsInt(item, "count"),
                    dayItemSprite = this.getSprite(string.IsNullOrEmpty(dayItemIcon) ? dayItemId : dayItemIcon)
                });

                allDaysIds.Add(XmlDataAdapter.attrAsInt(item, "id"));
            }

            // Converts the current day to a 1-based position among the fixed days. When the
            // current day is the random day, IndexOf gives -1, so the position is 0 and
            // findDayIndexes returns the max window.
            List<int> dayIndexes = findDayIndexes(allDaysIds.IndexOf(_currentDayId) + 1);

            // Keeps four consecutive days starting at the window's first position; for example,
            // position 5 selects the max window and GetRange(2, 4) keeps fixed days 3 to 6. The
            // list must hold at least (first position + 3) items, or GetRange throws.
            _dailyBonusItems = _dailyBonusItems.GetRange(dayIndexes[0] - 1, dayIndexes.Count);
            // Falls back to the random item when the current day is not among the kept days, which
            // covers the case where the random day is today.
            _currentDayItem = _dailyBonusItems.Find((x) => x.dayId == _currentDayId) != null ? _dailyBonusItems.Find((x) => x.dayId == _currentDayId) : _randomDailyBonusItem;
        }

        /// <summary>
        /// Picks the first window, checked in max, mid, min order, that contains the position.
        /// Position 2 gives mid (2 to 5), position 1 gives min, and any position outside all three,
        /// such as 7, also gives min.
        /// </summary>
        private List<int> findDayIndexes(int day)
        {
            // Position 0 means the current day is not a fixed day; it gets the max window instead
            // of falling through to min.
            if (day == 0) return _maxDaysBorder;

            if (_maxDaysBorder.Contains(day))
            {
                return _maxDaysBorder;
            }
            else if (_midDaysBorder.Contains(day))
            {
                return _midDaysBorder;
            }

            return _minDaysBorder;
        }

        /// <summary>
        /// Renames reward ids to library sprite names: "gold" uses the "money" sprite and "money"
        /// uses "PicCrystal"; other ids pass through unchanged.
        /// </summary>
        private string spriteReplacement(string item)
        {
            string sprite = "";

            switch (item)
            {
                case "gold":
                    sprite = "money";
                    break;
                case "money":
                    sprite = "PicCrystal";
                    break;
                default:
                    sprite = item;
                    break;
            }

            return sprite;
        }

        private Sprite getSprite(string item)
        {
            item = spriteReplacement(item);

            // An "id"-prefixed library path wins when it exists; for example, item 12 tries "id12"
            // before "12".
            Sprite _daySprite = _library.isPathAvailable("id" + item) ? _library.createObject<Sprite>("id" + item) : _library.createObject<Sprite>(item);

            // A missing sprite is logged and replaced by one built from defaultTex with an empty
            // rect, so callers get a sprite object instead of null.
            if (!_daySprite)
            {
               Debug.LogWarningFormat("DailyBonusModel , getSprite item = {0}", item);
               return Sprite.Create(defaultTex, Rect.zero, Vector2.zero);
            }

            return ItemIcon.getIcon(_daySprite);
        }

        #region PUBLIC METHODS

        /// <summary>
        /// Used by the take path only. Sharing posts to the social wall and reports an analytics
        /// event only when the post succeeds; the reward is granted whatever the outcome of the
        /// post.
        /// </summary>
        private void onTakeAward(bool isShare)
        {
            if (isShare)
            {
                WallPostData wallPostData = new WallPostData()
                {
                    link = _flashVars.getVar(FlashVars.STAT_URL) + Game.instance.getText("DAILY_BONUS_PUBLISH_HTML_URL_MOBILE"),
                    linkDescription = Game.instance.getText("DAILY_BONUS_PUBLISH_TEXT"),
                    linkCaption = Game.instance.getText("HEAD_DAILY_BONUS")
                };

                _socManager.socialNetwork.wallPost(wallPostData, success =>
                {
                    analytics.DevToDevController.instance.postEvent("typeFbPost10");
                });
            }

            // The grant runs first so the "rewardAnimations" notification sees the queued
            // animation.
            updateUser();
            WindowModelHelper.safeCall(_user.OnChanged, "rewardAnimations", null, null);

            // Quests advanced during setData and by the grant are checked for completion before
            // the window closes.
            _questsManager.CheckCompletedQuests(null);

            _pushNotificationManager.showDailyBonusAvailable();

            _uiManager.closeWindow(this, null);
        }

        /// <summary>
        /// Applies _currentDayItem to both the in-game user and LocalServer's copy, choosing the
        /// branch by item id. It does not set dailyBonusGot itself; the guard relies on the value
        /// set by the server callback in setData.
        /// </summary>
        private void updateUser()
        {
            if (dailyBonusGot)
            {
                Debug.LogWarning("Daily Bonus reward has already received!");
                return;
            }

            RewardAnimationType rewardType = RewardAnimationType.None;

            if (_currentDayItem.dayItemId == "money")
            {
                rewardType = RewardAnimationType.Money;
                Game.instance.user.money += _currentDayItem.dayItemCount;
                Game.instance.user.updateTask(TaskType.money, _currentDayItem.dayItemCount, true);

                LocalServer.instance.user.addMoney(_currentDayItem.dayItemCount);
            }
            else if (_currentDayItem.dayItemId == "gold")
            {
                rewardType = RewardAnimationType.Gold;
                Game.instance.user.gold += _currentDayItem.dayItemCount;

                LocalServer.instance.user.addGold(_currentDayItem.dayItemCount);

                // Gold also advances the superbacks quest by the same count.
                _questsManager.UpdateQuest(new QuestUpdateData() { QuestName = QuestName.superbacks, QuestCount = _currentDayItem.dayItemCount });
            }
            else if (_currentDayItem.dayItemId == ItemIds.ENERGY)
            {
                rewardType = RewardAnimationType.Energy;
                Game.instance.user.energy += _currentDayItem.dayItemCount;

                LocalServer.instance.user.addEnergy(_currentDayItem.dayItemCount);
            }
            else if (_currentDayItem.dayItemId == "energy")
            {
                rewardType = RewardAnimationType.Energy;
                Game.instance.user.unlimitedEnergyTime += _currentDayItem.dayItemCount;

                LocalServer.instance.user.addInfinityEnegryTime(_currentDayItem.dayItemCount);
            }
            else
            {
                // Any other id is treated as a numeric item id, and a non-numeric id becomes 0
                // through dayItemIdNum. The found item is added to the user's list if absent
                // before its count grows, and the grant is saved through SItem.
                MItem item = Game.instance.user.items.find(_currentDayItem.dayItemIdNum);

                if (!Game.instance.user.items.items.Contains(item))
                {
                    Game.instance.user.items.items.Add(item);
                }

                item.count += _currentDayItem.dayItemCount;

                SItem serverItem = new SItem();
                serverItem.addItem(_currentDayItem.dayItemIdNum.ToString(), _currentDayItem.dayItemCount, true);
                serverItem.save();
            }

            // Item grants leave rewardType as None, which SetRewardAnimation ignores.
            this.SetRewardAnimation(rewardType);
        }

        /// <summary>
        /// Closing also grants the reward, like taking it, but without the share post, the quest
        /// check or the push notice.
        /// </summary>
        public void close()
        {
            updateUser();
            WindowModelHelper.safeCall(_user.OnChanged, "rewardAnimations", null, null);
            _uiManager.closeWindow(this, null);
        }
        public void receive(bool isShare)
        {
            onTakeAward(isShare);
        }

        /// <summary>
        /// Queues one animation entry on the user; the "rewardAnimations" notification that follows
        /// lets listeners play it.
        /// </summary>
        private void SetRewardAnimation(RewardAnimationType rewardType)
        {           
            if (rewardType == RewardAnimationType.None) return;
            _user.RewardAnimations.Add(new RewardAnimationStruct { RewardType = rewardType });
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
        }
        #endregion
    }
}
