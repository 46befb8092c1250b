/*
 * Holds the player's state as the client knows it: currencies, energy, level and map progress,
 * unlocks, friend requests, offers, chests and tasks. The central entry is update(JsonData). It
 * reads optional short keys from a server object and writes each one through a property setter,
 * which stores the value and raises OnChanged with a field name and the old and new values so that
 * observers can react. init must run once after construction: it resolves _unlocksAll, calls
 * update and then changeLanguage, and subscribes to game and sync events. Task progress moves from
 * the updateTask overloads through CheckTaskProgress and SkipTaskLevel into updateServerTaskData,
 * which serializes the task list and hands it to LocalDataManager. Level results update
 * _mapProgres and push it into map.
 */
using UnityEngine;
using System;
using System.Linq;
using externalLib;
using System.Collections.Generic;
using System.Collections;
using static kitchenLib.TKitchen;
using Zenject;
using Animations;
using app;
using maps;
using Engine;
using Engine.Time;
using utils;
using Kitchen;
using kitchenLib;
using mapLib;
using LitJson;

namespace Models
{
    /* FACADE.MUser */

    public class MUser : BaseUser, IMUser, Engine.IObservable
    {

        /// <summary>
        /// Observer callback, always invoked through WindowModelHelper.safeCall as (field name, old
        /// value, new value); whole-object events such as USER_UPDATE pass null for both values.
        /// </summary>
        public Action<string, object, object> OnChanged { get; set; }
        /// <summary>
        /// Event names passed as the first OnChanged argument; USER_UPDATE is raised as the last
        /// step of update(JsonData).
        /// </summary>
        public const string USER_UPDATE = "userUpdated",REWARD_ANIMATIONS = "rewardAnimations";

        /// <summary>
        /// Dependencies injected through the constructor and never reassigned, so they are
        /// available to every method from construction onward.
        /// </summary>
        private readonly Xmls.GameXmlWrapper _gameXML;
        private readonly Xmls.TasksXmlWrapper _tasksXml;
        private readonly Xmls.ItemsXmlWrapper _itemsXml;
        private readonly IGame _game;
        private readonly FakeOpeningItemUtil _fakeOpeningItemUtil;
        private readonly InteractWithQuiz _interactWithQuiz;
        private readonly MMapFactory _mapFactory;
        private readonly DiContainer _container;
        private readonly Xmls.OffersXmlWrapper _offersXml;
        private readonly Xmls.SpecialOffersWrapper _specialOffersXml;
        private readonly ITimersManager _timersManager;
        private readonly ITime _time;
        private readonly Net.IServerFacade _serverFacade;

        /// <summary>
        /// Resolved from _container in init, not in the constructor; unlockBlockLevel,
        /// maxOpenLevelId and changeLanguage dereference it, so calling them before init throws a
        /// NullReferenceException.
        /// </summary>
        private IUnlocksAll _unlocksAll;
        /// <summary>
        /// Counter read through byePostCount; update loads it from progress key "b" and openPost
        /// increments it locally.
        /// </summary>
        private int _post;
        /// <summary>
        /// Array of entries with "i" (character id) and "s" (state), loaded from progress key "ch"
        /// and searched by getChiefHelpState.
        /// </summary>
        private JsonData[] _chiefHelpsState;
        /// <summary>
        /// The last raw task JSON given to initializationTask, kept so that changeLanguage can
        /// rebuild the task list from it.
        /// </summary>
        private JsonData _currentTasksData;

        /// <summary>
        /// Snapshot of the active actions list taken from _offersXml on the most recent update;
        /// checkCurrentFBOffer iterates it as key/value pairs.
        /// </summary>
        public JsonData allOffers;
        public bool offerForStartLvl_unavailableAfterBuying;
        /// <summary>
        /// Plain read of _post without raising any event.
        /// </summary>
        public int byePostCount()
        {
            return _post;
        }
        public int tournamentGameCounter { get; set; }
        public BankNPayOfferModel nPayOfferModel { get; set; }
        public int maxLevelCount { get; private set; }
        public float bankFactor { get; set; }
        public TimerUpdateHelper bankTimer { get; set; }

        /// <summary>
        /// Raw value of server key "pm"; the same storage is also exposed through the energySets
        /// property.
        /// </summary>
        public JsonData _energySets;
        /// <summary>
        /// Chest records with keys "i" (chest id), "t" and "s" (state); isChestReceived treats
        /// state 2 as received. The list stays null until update sees progress "ce" or
        /// updateChestProgress runs, and the chest methods index it without a null check.
        /// </summary>
        private List<JsonData> _progressChest;
        
        #region properties
        public JsonData offerBuyAgain { get; set; }

        /// <summary>
        /// Reads always yield false; writes only store the flag in PlayerPrefs as 1 or 0.
        /// </summary>
        public bool isFbRewardCanBeReceived
        {
            get
            {
                return false;
            }
            private set
            {
                PlayerPrefs.SetInt("KEY_FB_REWARD_CAN_BE_RECEIVED", value ? 1 : 0);
            }
        }
        /// <summary>
        /// Recreated by _mapFactory from progress "m" on every update that carries "p"; updateLevel
        /// and openNextLevel push _mapProgres into it.
        /// </summary>
        public MMap map { get; set; }
        /// <summary>
        /// Replaced by a new MItems whenever the server object, or the local prefs data read in
        /// updateItemsProgress, carries key "i".
        /// </summary>
        public MItems items
        {
            get;
            private set;
        }
        /// <summary>
        /// Built by initializationTask and null until task data arrives. The updateTask overloads
        /// that take a type check for null, but updateCompletedTaskList, getTask and
        /// updateTask(Progress) index it directly.
        /// </summary>
        public List<Task> tasks
        {
            get;
            private set;
        }
        /// <summary>
        /// Taken from server path "d" → "a" only when both levels are present.
        /// </summary>
        public JsonData actions
        {
            get;
            private set;
        }
        /// <summary>
        /// Filled asynchronously by the getDailyBonus success callback in init from its "da" key;
        /// null until that callback has run.
        /// </summary>
        public JsonData dailyBonusData
        {
            get;
            private set;
        }
        /// <summary>
        /// Loaded from server key "fe".
        /// </summary>
        public bool openFirstOffer
        {
            get;
            private set;
        }
        /// <summary>
        /// Loaded from server key "pa".
        /// </summary>
        public bool openForPayers
        {
            get;
            private set;
        }
        /// <summary>
        /// Starts as true in the constructor; this class only initializes it.
        /// </summary>
        public bool WinLastLevel
        {
            get;
            set;
        }
        /// <summary>
        /// Index of the last opened unlock, where -1 means none. update sets it through
        /// MUserParsingHelper.unlockCountSet from "ul", and openUnlock increments it;
        /// unlockBlockLevel looks at index _unlock + 1.
        /// </summary>
        private int _unlock = -1;
        public int unlockCount
        {
            get
            {
                return _unlock;
            }
        }
        /// <summary>
        /// Each update that finds an offers list appends offers 1000, 1001 and 1002 when they are
        /// present; the property exposes this same list instance.
        /// </summary>
        private List<JsonData> _firstOffer = new List<JsonData>();
        public List<JsonData> firstOffer
        {
            get
            {
                return _firstOffer;
            }
        }
        /// <summary>
        /// init sets this to an empty JSON object. update overwrites it with each present offer
        /// among 1003, 1005, 1006, 1007 and 1009 in that order, so the last present one wins: with
        /// both 1003 and 1009 present, it holds 1009.
        /// </summary>
        public JsonData secondOffer
        {
            get;
            private set;
        }
        /// <summary>
        /// Set or nulled by updateBeginnerOffer from offer 1008; goodBeginnerSetOffer and
        /// superBeginnerSetOffer come from 1015 and 1016.
        /// </summary>
        public JsonData beginnersKitOffer { get; set; }
        public JsonData goodBeginnerSetOffer { get; set; }

        public JsonData superBeginnerSetOffer { get; set; }

        /// <summary>
        /// Comes from offer 1010 in the XML offers list; offerAfterLoseActive below comes from the
        /// server's "aa" data instead.
        /// </summary>
        public JsonData offerAfterLose
        {
            get;
            private set;
        }

        /// <summary>
        /// Offer 1004 from the offers list, replaced only when that key is present.
        /// </summary>
        public JsonData startLvlOffer { get; set; }
        //var for FB offer
        public List<JsonData> listOfferFB { get; set; }
        /// <summary>
        /// Read from server path "ofl" → "s"; checkCurrentFBOffer compares the keys of allOffers
        /// against it.
        /// </summary>
        public int activeOfferFB { get; set; }

        // (Old Facebook Feed) FB reward window
        public bool showUpdateWin
        {
            get; 
            private set;
        }
        /// <summary>
        /// Property wrapper with no change event; it reads and writes the public _energySets
        /// directly.
        /// </summary>
        public JsonData energySets
        {
            set
            {
                _energySets = value;
            }
            get
            {
                return _energySets;
            }
        }
        /// <summary>
        /// Loaded from "a" → "c" together with the other premium-request fields; unlike the friend
        /// lists further down, setting it raises no OnChanged.
        /// </summary>
        public List<JsonData> friendsWhomISentPremiumRequest { get; set; }
        /// <summary>
        /// Loaded from "a" → "d".
        /// </summary>
        public int premiumRequestCount { get; private set; }
        public int maxAskPremiumItems { get; set; }
        public int currentAskPremiumItems { get; set; }
        /// <summary>
        /// Computed in update as maxAskPremiumItems minus currentAskPremiumItems; for example, mai
        /// 5 and ai 2 give 3 asks left.
        /// </summary>
        public int haveAsksPremiumItems { get; set; }
        /// <summary>
        /// Rebuilt from server key "aa" as a fresh JSON object keyed like the server's entries.
        /// </summary>
        public JsonData activeActionsList { get; set; }
        /// <summary>
        /// Updated only when "aa" is an object that contains "1010"; otherwise it keeps its
        /// previous value.
        /// </summary>
        public JsonData offerAfterLoseActive { get; set; }
        /// <summary>
        /// Server user key "bo"; isOneTimeOfferActive scans it for the offers already used up.
        /// </summary>
        public JsonData inActiveOffers { get; set; }
        /// <summary>
        /// Loaded from server key "su".
        /// </summary>
        public int secondsToUpdate { get; set; }
        public JsonData[] appPlayersTourney { get; set; }
        public JsonData appUserTourney { get; set; }
        /// <summary>
        /// Read from the energyTime attribute of the game XML "maps" node in changeLanguage, so it
        /// follows the loaded XML rather than the server.
        /// </summary>
        public int energyAddTime { get; set; }
        /// <summary>
        /// Set by the completeTask setter to the first task in a new completed list that was not in
        /// the previous list.
        /// </summary>
        public Task LastCompletedTask { get; set; }

        /// <summary>
        /// Backing list for appFriends; getAppFriend and getFriendsDataForChallenge read it and
        /// treat null as having no friends.
        /// </summary>
        private List<BaseUser> _appFriends;
        public List<BaseUser> appFriends
        {
            get { return _appFriends; }
            set { _appFriends = value; }
        }
        private List<BaseUser> _noAppFriendsOnline;
        public List<BaseUser> noAppFriendsOnline
        {
            get { return _noAppFriendsOnline; }
            set { _noAppFriendsOnline = value; }
        }
        #endregion
        #region user fields
        /// <summary>
        /// PlayerPrefs key under which isPayer stores 1 or 0, so the flag persists across sessions
        /// independently of server data.
        /// </summary>
        private const string USER_KEY_PAYER = "USER_KEY_PAYER";

        //user 
        public const string FIELD_GOLD = "gold";
        private int _gold;
        public const string field_money = "money";
        private int _money;
        public const string field_spentMoneyByLevel = "spentMoneyByLevel";
        /// <summary>
        /// The only backing field whose setter skips the notification when the value is unchanged.
        /// </summary>
        private int _spentMoneyByLevel;
        
        private const string field_starKeys = "starKeys";
        private int _starKeys;
        
        private const string field_energyTime = "energyTime";
        /// <summary>
        /// Loaded from server key "et", which is parsed from its string form.
        /// </summary>
        private int _energyTime;
        
        private const string field_errorEnergyTime = "errorEnergyTime";
        /// <summary>
        /// Loaded from server key "ls".
        /// </summary>
        private int _errorEnergyTime;
        
        private const string field_stopPEPack = "stopPEPack";
        private bool _stopPEPack;
        
        private const string field_maxEnergy = "maxEnergy";
        /// <summary>
        /// Read by the energy setter as the cap; a value of 0 disables the cap.
        /// </summary>
        private int _maxEnergy;
        
        private const string field_energy = "energy";
        private int _energy;
        
        private const string field_hero = "hero";
        /// <summary>
        /// Loaded from server key "h" through uint.Parse, so a negative or non-numeric value
        /// throws.
        /// </summary>
        private uint _hero;
        
        private const string field_tutorialState = "tutorialState";
        private JsonData _tutorialState;
        
        private const string field_sendGift = "sendGift";
        private List<JsonData> _sendGift;
        
        public const string field_unlocksHelpers = "unlocksHelpers";
        private List<JsonData> _unlocksHelpers;
        
        public const string field_friendsWhoAreAskingForEnergy = "friendsWhoAreAskingForEnergy";
        private List<JsonData> _friendsWhoAreAskingForEnergy;
        
        public const string field_friendsWhoHaveHelpedMe = "friendsWhoHaveHelpedMe";
        private List<JsonData> _friendsWhoHaveHelpedMe;

        public const string field_friendsWhoHaveHelpedMePremium = "friendsWhoHaveHelpedMePremium";
        private List<JsonData> _friendsWhoHaveHelpedMePremium;
        
        private const string field_friendsWhomISentEnergyRequest = "friendsWhomISentEnergyRequest";
        private List<JsonData> _friendsWhomISentEnergyRequest;
        
        public const string field_friendsWhoAreAskingForPremium = "friendsWhoAreAskingForPremium";
        private List<JsonData> _friendsWhoAreAskingForPremium;
        
        private const string field_unlocks = "unlocks";
        /// <summary>
        /// Loaded from server key "ul"; any non-array value is turned into an empty array first.
        /// </summary>
        private JsonData[] _unlocks;
        
        public const string field_unlimitedEnergyTime = "unlimitedEnergyTime";
        /// <summary>
        /// Seconds remaining rather than a timestamp; update derives it from the server end time
        /// minus the current time.
        /// </summary>
        private int _unlimitedEnergyTime;
        
        private const string field_regTime = "regTime";
        /// <summary>
        /// Parsed from "rt" as a long through JsonDataAdapter.toLong.
        /// </summary>
        private long _regTime;
        
        private const string field_vipStatusInfo = "vipStatusInfo";
        private JsonData _vipStatusInfo;
        
        private const string field_needShowBDWin = "needShowBDWin";
        private int _needShowBDWin;
        
        private const string field_serverBirthDay = "serverBirthDay";
        private string _serverBirthDay;
        
        private const string field_needSendName = "needSendName";
        private bool _needSendName;
        
        private const string field_heartBlastTournament = "heartBlastTournament";
        private int _heartBlastTournament;
        
        private const string field_bankFactorTime = "bankFactorTime";
        /// <summary>
        /// Drives bankTimer: a positive value starts a countdown, and zero or below resets
        /// bankFactor to 1.
        /// </summary>
        private int _bankFactorTime;
        
        /// <summary>
        /// Has no backing field; updateMessages raises it with null values so listeners can recount
        /// their messages.
        /// </summary>
        public const string field_updateMessagesCount = "updateMessagesCount";
        
        private const string field_level = "level";
        private int _level;
        
        private const string field_currentLevelId = "currentLevelId";
        private int _currentLevelId;
        
        private const string field_lastPlayedLevelId = "lastPlayedLevelId";
        private int _lastPlayedLevelId;
        
        private const string field_completeTask = "completeTask";
        private List<Task> _completeTask;
        
        public const string field_gifts = "gifts";
        private List<JsonData> _gifts;
        
        public const string field_notifyMessages = "notifyMessages";
        private List<JsonData> _notifyMessages;
        
        public const string field_unlocksAskers = "unlocksAskers";
        private List<JsonData> _unlocksAskers;
        
        private const string field_viralQuestInfo = "viralQuestInfo";
        /// <summary>
        /// Starts as an empty JsonData so that reads before any "vq" data return a non-null value.
        /// </summary>
        private JsonData _viralQuestInfo = new JsonData();

        private bool _isPayer;

        /// <summary>
        /// Raised by openUnlock with false for both values; listeners can re-read unlockCount and
        /// unlockBlockLevel.
        /// </summary>
        public const string field_openUnlock = "openUnlock";
        #endregion

        /// <summary>
        /// Only stores the injected services and creates helper objects; no user data is loaded
        /// until init or update runs. The log is passed to the base user class.
        /// </summary>
        public MUser(Xmls.GameXmlWrapper gameXml,
                     IGame game,
                     ILog log,
                     FakeOpeningItemUtil fakeOpeningItemUtil,
                     InteractWithQuiz interactWithQuiz,
                     MMapFactory mapFactory,
                     DiContainer container,
                     Xmls.OffersXmlWrapper offersXml,
                     Xmls.SpecialOffersWrapper specialOffersXml,
                     ITimersManager timersManager,
                     ITime time,
                     Net.IServerFacade facade,
                     Xmls.ItemsXmlWrapper itemsXml,
                     Xmls.TasksXmlWrapper tasksXml)
            : base(log)
        {
            _gameXML = gameXml;
            _itemsXml = itemsXml;
            _tasksXml = tasksXml;
            _game = game;
            _fakeOpeningItemUtil = fakeOpeningItemUtil;
            _interactWithQuiz = interactWithQuiz;            
            _mapFactory = mapFactory;
            _container = container;
            _offersXml = offersXml;
            _specialOffersXml = specialOffersXml;
            _time = time;
            _timersManager = timersManager;
            _serverFacade = facade;

            // The default state is a won last level, until other code sets it.
            WinLastLevel = true;

            // Created eagerly because update calls nPayOfferModel.active() and deactivate()
            // whenever "bp" is absent.
            nPayOfferModel = new BankNPayOfferModel();
            // Has to exist before the first update, because the bankFactorTime setter starts or
            // destroys this timer and only skips that step when the timer is null.
            bankTimer = new TimerUpdateHelper(_timersManager);
            // Starts empty; UpdateRewardAnimations adds and removes entries without duplicates.
            RewardAnimations = new List<RewardAnimationStruct>();
        }

        /// <summary>
        /// Level at which the next unlock (index _unlock + 1) becomes required, read from that
        /// unlock's XML level attribute, or int.MaxValue once every unlock is open. For example,
        /// with 3 XML unlocks and _unlock -1 it reads unlock 0; with _unlock 2, 3 &lt; 3 fails and
        /// it returns int.MaxValue.
        /// </summary>
        public int unlockBlockLevel
        {
            get
            {
                if ((_unlock + 1) < _unlocksAll.xmlUnlocksCount)
                    return XmlDataAdapter.attrAsInt(_unlocksAll.getUnlockXml(_unlock + 1), field_level);
                else
                    return int.MaxValue;
            }
        }

        /// <summary>
        /// The highest level id the player can open: the smallest of the unlock gate, the current
        /// level and the last location index. For example, a gate of 20, level 25 and 100 locations
        /// give min(20, 25, 99) = 20.
        /// </summary>
        public int maxOpenLevelId
        {
            get
            {
                return Mathf.Min(new int[] { unlockBlockLevel, this.level, maxLevelCount - 1 });
            }
        }

        /// <summary>
        /// Backed only by PlayerPrefs, so the value survives restarts and is neither read from nor
        /// sent to the server here.
        /// </summary>
        public bool isPayer
        {
            get { return PlayerPrefs.GetInt(USER_KEY_PAYER, 0) != 0; }

            set
            {
                PlayerPrefs.SetInt(USER_KEY_PAYER, (value ? 1 : 0));
            }
        }

        // проверяем на активность оффер, который может быть куплен 1 раз (техническая обертка для нового способа покупки оффера)
        public bool isOneTimeOfferActive(string offerId)
        {
            // No inactive list means every offer counts as active. Offers 1015 and 1016 are
            // treated as one group: asking for "1016" while "1015" is listed as inactive returns
            // false. Any other id must match an entry's string form exactly.
            if (inActiveOffers != null)
            {
                foreach (var inActiveOffer in (IEnumerable)inActiveOffers)
                {
                    if (offerId == "1015" || offerId == "1016")
                    {
                        if (inActiveOffer.ToString() == "1015" ||
                            inActiveOffer.ToString() == "1016")
                            return false;
                    }
                    else if (inActiveOffer.ToString() == offerId)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #region game user methods
        /// <summary>
        /// Linear search by uid that returns the first match, or null when the list is null or
        /// nothing matches.
        /// </summary>
        public BaseUser getAppFriend(string id)
        {
            if (appFriends != null)
            {
                foreach (var item in appFriends)
                {
                    if (item.uid == id)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        #endregion

        #region fields events
        /// <summary>
        /// Every assignment raises OnChanged, even with an unchanged value, and then refreshes the
        /// top panel texts.
        /// </summary>
        public int gold
        {
            get { return _gold; }

            set
            {
                int oldValue = _gold;
                _gold = value;
                WindowModelHelper.safeCall(OnChanged, FIELD_GOLD, oldValue, _gold);
                // The panel instance can be null when no panel exists, in which case only the
                // event fires.
                if (TUpPanel.instance != null)
                {
                    TUpPanel.instance.updateTexts();
                }
            }
        }

        public int money
        {
            get { return _money; }

            set
            {
                var oldValue = _money;
                _money = value;

                // Raised before the panel refresh, so observers see the new value first.
                WindowModelHelper.safeCall(OnChanged, field_money, oldValue, _money);
                if(TUpPanel.instance)
                    TUpPanel.instance.updateTexts();
            }
        }

        public int spentMoneyByLevel
        {
            get { return _spentMoneyByLevel; }

            set
            {
                // The equality check makes repeated writes of the same amount silent; the other
                // setters here notify unconditionally.
                if (_spentMoneyByLevel != value)
                {
                    int oldValue = _spentMoneyByLevel;
                    _spentMoneyByLevel = value;
                    WindowModelHelper.safeCall(OnChanged, field_spentMoneyByLevel, oldValue, _spentMoneyByLevel);
                }
            }
        }

        public int starKeys
        {
            get { return _starKeys; }

            set
            {
                // Same notify-then-refresh pattern as gold and money, because star keys are also
                // shown on the top panel.
                int lastValue = _starKeys;
                _starKeys = value;

                WindowModelHelper.safeCall(OnChanged, field_starKeys, lastValue, _starKeys);
                if (TUpPanel.instance)
                    TUpPanel.instance.updateTexts();
            }
        }
        /// <summary>
        /// Stored as sent; this class neither counts it down nor derives anything from it.
        /// </summary>
        public int energyTime
        {
            get { return _energyTime; }

            set
            {
                int lastValue = _energyTime;
                _energyTime = value;

                WindowModelHelper.safeCall(OnChanged, field_energyTime, lastValue, _energyTime);
            }
        }

        public int errorEnergyTime
        {
            get { return _errorEnergyTime; }

            set
            {
                int lastValue = _errorEnergyTime;
                _errorEnergyTime = value;

                WindowModelHelper.safeCall(OnChanged, field_errorEnergyTime, lastValue, _errorEnergyTime);
            }
        }

        /// <summary>
        /// Loaded from server key "bl" through a direct bool cast.
        /// </summary>
        public bool stopPEPack
        {
            get { return _stopPEPack; }

            set
            {
                bool lastValue = _stopPEPack;
                _stopPEPack = value;

                WindowModelHelper.safeCall(OnChanged, field_stopPEPack, lastValue, _stopPEPack);
            }
        }

        public int maxEnergy
        {
            get { return _maxEnergy; }

            set
            {
                int lastValue = _maxEnergy;
                _maxEnergy = value;

                WindowModelHelper.safeCall(OnChanged, field_maxEnergy, lastValue, _maxEnergy);
            }
        }

        /// <summary>
        /// Clamped to maxEnergy only when maxEnergy is positive. For example, maxEnergy 5 with
        /// value 7 stores 5, while maxEnergy 0 stores 7. lastValue is the value before the
        /// assignment, and the event carries the clamped value.
        /// </summary>
        public int energy
        {
            get { return _energy; }

            set
            {
                int lastValue = _energy;
                _energy = value;

                // Because update applies "e" before "me", a server batch that changes both clamps
                // energy against the previous maxEnergy.
                if (_energy > _maxEnergy && maxEnergy > 0)
                    _energy = _maxEnergy;

                WindowModelHelper.safeCall(OnChanged, field_energy, lastValue, _energy);
                if (TUpPanel.instance)
                    TUpPanel.instance.updateTexts();
            }
        }

        /// <summary>
        /// Notifies with uint values, so observers that cast the boxed object must expect uint.
        /// </summary>
        public uint hero
        {
            get { return _hero; }

            set
            {
                uint lastValue = _hero;
                _hero = value;

                WindowModelHelper.safeCall(OnChanged, field_hero, lastValue, _hero);
            }
        }

        /// <summary>
        /// Holds the raw "t" node from the user data; the setter does not copy or validate it.
        /// </summary>
        public JsonData tutorialState
        {
            get { return _tutorialState; }

            set
            {
                JsonData lastValue = _tutorialState;
                _tutorialState = value;

                WindowModelHelper.safeCall(OnChanged, field_tutorialState, lastValue, _tutorialState);
            }
        }

        /// <summary>
        /// The list-valued setters below swap the whole list and pass the old and new references to
        /// OnChanged; edits made to a list in place raise nothing.
        /// </summary>
        public List<JsonData> sendGift
        {
            get { return _sendGift; }

            set
            {
                List<JsonData> lastValue = _sendGift;
                _sendGift = value;

                WindowModelHelper.safeCall(OnChanged, field_sendGift, lastValue, _sendGift);
            }
        }

        public List<JsonData> unlocksHelpers
        {
            get { return _unlocksHelpers; }

            set
            {
                List<JsonData> lastValue = _unlocksHelpers;
                _unlocksHelpers = value;

                WindowModelHelper.safeCall(OnChanged, field_unlocksHelpers, lastValue, _unlocksHelpers);
            }
        }

        public List<JsonData> friendsWhoAreAskingForEnergy
        {
            get { return _friendsWhoAreAskingForEnergy; }

            set
            {
                List<JsonData> lastValue = _friendsWhoAreAskingForEnergy;
                _friendsWhoAreAskingForEnergy = value;

                WindowModelHelper.safeCall(OnChanged, field_friendsWhoAreAskingForEnergy, lastValue, _friendsWhoAreAskingForEnergy);
            }
        }

        public List<JsonData> friendsWhoHaveHelpedMe
        {
            get { return _friendsWhoHaveHelpedMe; }

            set
            {
                List<JsonData> lastValue = _friendsWhoHaveHelpedMe;
                _friendsWhoHaveHelpedMe = value;

                WindowModelHelper.safeCall(OnChanged, field_friendsWhoHaveHelpedMe, lastValue, _friendsWhoHaveHelpedMe);
            }
        }

        public List<JsonData> friendsWhoHaveHelpedMePremium
        {
            get { return _friendsWhoHaveHelpedMePremium; }

            set
            {
                List<JsonData> lastValue = _friendsWhoHaveHelpedMePremium;
                _friendsWhoHaveHelpedMePremium = value;

                WindowModelHelper.safeCall(OnChanged, field_friendsWhoHaveHelpedMePremium, lastValue, _friendsWhoHaveHelpedMePremium);
            }
        }
        public List<JsonData> friendsWhomISentEnergyRequest
        {
            get { return _friendsWhomISentEnergyRequest; }

            set
            {
                List<JsonData> lastValue = _friendsWhomISentEnergyRequest;
                _friendsWhomISentEnergyRequest = value;

                WindowModelHelper.safeCall(OnChanged, field_friendsWhomISentEnergyRequest, lastValue, _friendsWhomISentEnergyRequest);
            }
        }

        public List<JsonData> friendsWhoAreAskingForPremium
        {
            get { return _friendsWhoAreAskingForPremium; }

            set
            {
                List<JsonData> lastValue = _friendsWhoAreAskingForPremium;
                _friendsWhoAreAskingForPremium = value;

                WindowModelHelper.safeCall(OnChanged, field_friendsWhoAreAskingForPremium, lastValue, _friendsWhoAreAskingForPremium);
            }
        }

        /// <summary>
        /// Set in update before _unlock is recomputed from the same array.
        /// </summary>
        public JsonData[] unlocks
        {
            get { return _unlocks; }

            set
            {
                JsonData[] lastValue = _unlocks;
                _unlocks = value;

                WindowModelHelper.safeCall(OnChanged, field_unlocks, lastValue, _unlocks);
            }
        }

        public int unlimitedEnergyTime
        {
            get { return _unlimitedEnergyTime; }

            set
            {
                int lastValue = _unlimitedEnergyTime;
                _unlimitedEnergyTime = value;

                WindowModelHelper.safeCall(OnChanged, field_unlimitedEnergyTime, lastValue, _unlimitedEnergyTime);
            }
        }

        /// <summary>
        /// Loaded from server key "rt".
        /// </summary>
        public long regTime
        {
            get { return _regTime; }

            set
            {
                long lastValue = _regTime;
                _regTime = value;

                WindowModelHelper.safeCall(OnChanged, field_regTime, lastValue, _regTime);
            }
        }

        public JsonData vipStatusInfo
        {
            get { return _vipStatusInfo; }

            set
            {
                JsonData lastValue = _vipStatusInfo;
                _vipStatusInfo = value;

                WindowModelHelper.safeCall(OnChanged, field_vipStatusInfo, lastValue, _vipStatusInfo);
            }
        }

        /// <summary>
        /// Loaded from server key "x".
        /// </summary>
        public int needShowBDWin
        {
            get { return _needShowBDWin; }

            set
            {
                int lastValue = _needShowBDWin;
                _needShowBDWin = value;

                WindowModelHelper.safeCall(OnChanged, field_needShowBDWin, lastValue, _needShowBDWin);
            }
        }

        /// <summary>
        /// Loaded from server key "y" through a string cast.
        /// </summary>
        public string serverBirthDay
        {
            get { return _serverBirthDay; }

            set
            {
                string lastValue = _serverBirthDay;
                _serverBirthDay = value;

                WindowModelHelper.safeCall(OnChanged, field_serverBirthDay, lastValue, _serverBirthDay);

            }
        }

        /// <summary>
        /// update sets it to true when "nn" or "ni" is present; update itself never resets it to
        /// false.
        /// </summary>
        public bool needSendName
        {
            get
            {
                return _needSendName;
            }

            set
            {
                bool lastValue = _needSendName;
                _needSendName = value;

                WindowModelHelper.safeCall(OnChanged, field_needSendName, lastValue, _needSendName);
            }
        }

        /// <summary>
        /// This class only stores and notifies the value; update does not read it from the server.
        /// </summary>
        public int heartBlastTournament
        {
            get { return _heartBlastTournament; }

            set
            {
                int lastValue = _heartBlastTournament;
                _heartBlastTournament = value;

                WindowModelHelper.safeCall(OnChanged, field_heartBlastTournament, lastValue, _heartBlastTournament);

            }
        }

        /// <summary>
        /// A positive value restarts bankTimer with bankStartCallback. Zero or a negative value
        /// destroys the timer and resets bankFactor to 1. The event fires after the timer work,
        /// using the value that was assigned.
        /// </summary>
        public int bankFactorTime
        {
            get { return _bankFactorTime; }

            set
            {
                int lastValue = _bankFactorTime;
                _bankFactorTime = value;

                if (_bankFactorTime > 0)
                {
                    if (bankTimer != null)
                    {
                        bankTimer.startTimer(_bankFactorTime, bankStartCallback);
                    }
                }
                else
                {
                    if (bankTimer != null)
                    {
                        bankTimer.destroyCl();
                    }
                    bankFactor = 1F;
                }

                WindowModelHelper.safeCall(OnChanged, field_bankFactorTime, lastValue, _bankFactorTime);
            }
        }

        /// <summary>
        /// Receives the remaining seconds from bankTimer and writes the backing field directly, so
        /// these updates raise no OnChanged. At 0 it resets bankFactor to 1 without destroying the
        /// timer.
        /// </summary>
        void bankStartCallback(int seconds)
        {
            _bankFactorTime = seconds;

            if (_bankFactorTime == 0)
            {
                bankFactor = 1F;
            }
        }

        /// <summary>
        /// True only when some record has both the given id and state 2; a record that exists in
        /// another state returns false.
        /// </summary>
        public bool isChestReceived(int id)
        {
            for (int i = 0; i < _progressChest.Count; i++)
            {
                JsonData value = _progressChest[i];
                if ((int)value["i"] == id && (int)value["s"] == 2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// On the first record with the given id, it sets state 2, creates chest id + 1 in
        /// LocalServer progress, and appends a matching local record {i: id + 1, t: 0, s: 0} so the
        /// two stores stay in step. It stops at that first match. The chest icon refresh runs even
        /// when no record matched and needs TChestIcon.instance to exist.
        /// </summary>
        public void setChestReceived(int id)
        {
            for (int i = 0; i < _progressChest.Count; i++)
            {
                JsonData value = _progressChest[i];
                if ((int)value["i"] == id)
                {
                    value["s"] = 2;
                    Server.LocalServer.instance.progress.createChest((id + 1), 0);
                    JsonData newValue = new JsonData();
                    newValue.SetJsonType(JsonType.Object);
                    newValue["i"] = new JsonData(id + 1);
                    newValue["t"] = new JsonData(0);
                    newValue["s"] = new JsonData(0);
                    _progressChest.Add(newValue);
                    break;
                }
            }
           TChestIcon.instance.updateState();
        }

        /// <summary>
        /// Raises field_updateMessagesCount with null values so listeners can recompute
        /// countMessages.
        /// </summary>
        public void updateMessages()
        {
            WindowModelHelper.safeCall(OnChanged, field_updateMessagesCount, null, null);
        }

        /// <summary>
        /// Returns the "t" value of the current chest, or 0 when getCurrentChestData returns null.
        /// </summary>
        public int getStars()
        {
            int stars = 0;
            JsonData currentChestData = getCurrentChestData();
            if (currentChestData != null)
            {
                stars = (int)currentChestData["t"];
            }
            return stars;
        }
        /// <summary>
        /// Converts "i" through its string form, which accepts either a numeric or a string JSON
        /// value.
        /// </summary>
        public int getChestId()
        {
            int chestId = 0;
            JsonData currentChestData = getCurrentChestData();
            if (currentChestData != null)
            {
                chestId = System.Convert.ToInt32(currentChestData["i"].ToString());
            }
            return chestId;
        }

        /// <summary>
        /// Works on a deep copy of the LocalServer chest list, made by serializing it to JSON and
        /// parsing it back. An empty list first gets chest 0. If the last chest has state 2, the
        /// next one is created and used: last {i: 4, s: 2} creates chest 5 and returns its data.
        /// Otherwise the last chest's id is used.
        /// </summary>
        JsonData getCurrentChestData()
        {
            int chestId = -1;
            JsonData chest = Json.ToObject(Json.ToJson(Server.LocalServer.instance.progress.getChest(), false, false));
            if (chest.Count == 0)
            {
                Server.LocalServer.instance.progress.createChest(0, 0);
                chest = Json.ToObject(Json.ToJson(Server.LocalServer.instance.progress.getChest(), false, false));
            }
            var lastChest = chest.Cast<JsonData>().Last();
            if ((int)lastChest["s"] == 2)
            {
                int chestIndex = (int)lastChest["i"] + 1;
                Server.LocalServer.instance.progress.createChest(chestIndex, 0);
                chestId = chestIndex;
            }
            else
            {
                chestId = (int)lastChest["i"];
            }

            return Server.LocalServer.instance.progress.getChestDataFromList(chestId);
        }

        /// <summary>
        /// Notifies on every write; updateLevel and openNextLevel increment it through this setter,
        /// so each step raises an event.
        /// </summary>
        public int level
        {
            get { return _level; }

            set
            {
                int lastValue = _level;
                _level = value;

                WindowModelHelper.safeCall(OnChanged, field_level, lastValue, _level);
            }
        }

        /// <summary>
        /// "male" maps to 0 and "female" to 1; null or any other string, including different
        /// casing, maps to -1.
        /// </summary>
        public int genderInt
        {
            get
            {
                if (gender == "male")
                {
                    return 0;
                }
                else if (gender == "female")
                {
                    return 1;
                }

                return -1;
            }
        }

        /// <summary>
        /// Set by update to the capped level; currentLevelId and level are kept equal there.
        /// </summary>
        public int currentLevelId
        {
            get { return _currentLevelId; }
            set
            {
                int lastValue = _currentLevelId;
                _currentLevelId = value;

                WindowModelHelper.safeCall(OnChanged, field_currentLevelId, lastValue, _currentLevelId);
            }
        }

        /// <summary>
        /// init resets it to -1 after update has run, so each init starts with no last-played
        /// level.
        /// </summary>
        public int lastPlayedLevelId
        {
            get { return _lastPlayedLevelId; }
            set
            {
                int lastValue = _lastPlayedLevelId;
                _lastPlayedLevelId = value;

                WindowModelHelper.safeCall(OnChanged, field_lastPlayedLevelId, lastValue, _lastPlayedLevelId);
            }
        }

        /// <summary>
        /// When a non-null list is replaced by a different list, the first task in the new list
        /// that the old list lacks becomes LastCompletedTask. For example, old [A] and new [A, B]
        /// give B. The first assignment, where the old list is null, never sets it.
        /// </summary>
        public List<Task> completeTask
        {
            get { return _completeTask; }

            set
            {
                List<Task> lastValue = _completeTask;
                _completeTask = value;
                if (lastValue != null && _completeTask != lastValue)
                {
                    foreach (Task item in _completeTask)
                    {
                        if (!lastValue.Contains(item))
                        {
                            LastCompletedTask = item;
                            break;
                        }
                    }
                }
                WindowModelHelper.safeCall(OnChanged, field_completeTask, lastValue, _completeTask);
            }
        }

        public List<JsonData> gifts
        {
            get { return _gifts; }

            set
            {
                List<JsonData> lastValue = _gifts;
                _gifts = value;

                WindowModelHelper.safeCall(OnChanged, field_gifts, lastValue, _gifts);
            }
        }

        public List<JsonData> notifyMessages
        {
            get { return _notifyMessages; }

            set
            {
                List<JsonData> lastValue = _notifyMessages;
                _notifyMessages = value;

                WindowModelHelper.safeCall(OnChanged, field_notifyMessages, lastValue, _notifyMessages);
            }
        }

        public List<JsonData> unlocksAskers
        {
            get { return _unlocksAskers; }

            set
            {
                List<JsonData> lastValue = _unlocksAskers;
                _unlocksAskers = value;

                WindowModelHelper.safeCall(OnChanged, field_unlocksAskers, lastValue, _unlocksAskers);
            }
        }

        /// <summary>
        /// Replaced from "vq" in update or from local data in updateViralQuestProgress.
        /// </summary>
        public JsonData viralQuestInfo
        {
            get { return _viralQuestInfo; }

            set
            {
                JsonData lastValue = _viralQuestInfo;
                _viralQuestInfo = value;

                WindowModelHelper.safeCall(OnChanged, field_viralQuestInfo, lastValue, _viralQuestInfo);
            }
        }
        #endregion
        public Dictionary<Type, object> checkCurrentFBOffer()
        {
            foreach (KeyValuePair<string, JsonData> item in (IEnumerable)allOffers)
            {
                if (Convert.ToInt32(item.Key) == activeOfferFB)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// The order matters. _unlocksAll must exist before changeLanguage assigns its xml. update
        /// fills _currentTasksData, which changeLanguage then parses again. secondOffer is reset to
        /// an empty object before update may overwrite it.
        /// </summary>
        public void init(JsonData result)
        {
            _unlocksAll = _container.Resolve<IUnlocksAll>();
            secondOffer = new JsonData();
            secondOffer.SetJsonType(JsonType.Object);
            update(result);
            changeLanguage();
            // Runs asynchronously; the error callback does nothing, so after a failure
            // dailyBonusData keeps its previous value, which is null on the first run.
            _serverFacade.getDailyBonus((data) =>
            {
                JsonData val = (JsonData)data;
                dailyBonusData = val["da"];
            },
            str =>
            {

            });

            if (TChestIcon.instance != null)
            {
                TChestIcon.instance.updateState();
            }
            // Unsubscribing before subscribing keeps exactly one subscription per handler even if
            // init runs more than once.
            Game.instance.OnChanged -= onFlashVarsUpdateHandler;
            Game.instance.OnChanged += onFlashVarsUpdateHandler;
            Server.SyncProgressManager.onProgressUiUpdate -= this.onProgressUiUpdate;
            Server.SyncProgressManager.onProgressUiUpdate += this.onProgressUiUpdate;

            // Raises field_lastPlayedLevelId, going from whatever value the field held to -1.
            lastPlayedLevelId = -1;
        }

        /// <summary>
        /// Only the items update type is handled, by reloading items from local prefs; every other
        /// ProgressUpdateType is ignored.
        /// </summary>
        private void onProgressUiUpdate(Server.ProgressUpdateType type)
        {
            switch (type)
            {
                case Server.ProgressUpdateType.items:
                    updateItemsProgress();
                    break;
            }
        }

        public void updateViralQuestProgress()
        {
            // Keeps the current viral quest info when the local lookup returns null.
            JsonData value = (JsonData)LocalDataManager.getDataByKey("", "vq");
            if (value != null)
            {
                viralQuestInfo = value;
            }
        }
        /// <summary>
        /// The local data stored under "AI_KEY" is expected to have "response" and "p" objects;
        /// _progressChest is replaced only when "ce" exists inside "p".
        /// </summary>
        public void updateChestProgress()
        {
            JsonData value = Json.ToObject(LocalDataManager.getPrefsData("AI_KEY"));
            if (JsonDataAdapter.hasOwnProperty(value["response"]["p"], "ce"))
                _progressChest = new List<JsonData>(JsonDataAdapter.toArray(value["response"]["p"]["ce"]));
        }
        /// <summary>
        /// Re-parses tasks from the same local data; initializationTask then also persists the
        /// rebuilt task list.
        /// </summary>
        public void updateTasksProgress()
        {
            JsonData result = Json.ToObject(LocalDataManager.getPrefsData("AI_KEY"));
            if (JsonDataAdapter.hasOwnProperty(result["response"], "t"))
                initializationTask(result["response"]["t"]);
        }
        /// <summary>
        /// Rebuilds MItems from the locally stored "i" data, replacing the previous instance.
        /// </summary>
        public void updateItemsProgress()
        {
            JsonData result = Json.ToObject(LocalDataManager.getPrefsData("AI_KEY"));
            if (JsonDataAdapter.hasOwnProperty(result["response"], "i"))
                items = new MItems(result["response"]["i"], _itemsXml, _gameXML);
        }
        /// <summary>
        /// A null object returns at once without raising USER_UPDATE. Every key is optional: an
        /// absent key leaves its field unchanged, so partial server responses update only what they
        /// carry.
        /// </summary>
        public void update(JsonData serverObj)
        {
            if (serverObj == null)
            {
                return;
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "u"))
            {
                JsonData userData = serverObj["u"];
                if (JsonDataAdapter.hasOwnProperty(userData, "g"))
                {
                    // Minus signs are stripped first. A digits-only value is parsed directly, and
                    // anything else goes through DecryptRijndael before parsing. For example,
                    // "-150" becomes 150, so the sign is dropped.
                    string goldData = userData["g"].ToString().Replace("-", "");
                    this.gold = goldData.All(char.IsDigit) ? int.Parse(goldData) : int.Parse(Security.SecureData.DecryptRijndael(goldData));
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "m"))
                {
                    // Same parsing rule as gold, applied to key "m".
                    string moneyData = userData["m"].ToString().Replace("-", "");
                    this.money = moneyData.All(char.IsDigit) ? int.Parse(moneyData) : int.Parse(Security.SecureData.DecryptRijndael(moneyData));
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "k"))
                {
                    this.starKeys = (int)userData["k"];
                }
                if (JsonDataAdapter.hasOwnProperty(userData, "e"))
                {
                    // Applied before "me" below, so within one batch the cap check uses the
                    // maxEnergy already held.
                    this.energy = (int)userData["e"];
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "et"))
                {
                    // Parsed from the string form so the field works whether the server sends a
                    // number or a numeric string.
                    this.energyTime = Int32.Parse(userData["et"].ToString());
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "ls"))
                {
                    this.errorEnergyTime = (int)userData["ls"];
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "bl"))
                {
                    this.stopPEPack = (bool)userData["bl"];
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "bo"))//pop-up activation
                {
                    inActiveOffers = userData["bo"];
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "me"))
                {
                    this.maxEnergy = Int32.Parse(userData["me"].ToString());
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "h"))
                {
                    this.hero = uint.Parse(userData["h"].ToString());
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "t"))
                {
                    this.tutorialState = userData["t"];
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "sg"))
                {
                    JsonData[] data = JsonDataAdapter.toArray(userData["sg"]);
                    sendGift = data.ToList();
                }

                // The "ua" node is forced to array type before conversion, so toArray always
                // receives an array node.
                if (JsonDataAdapter.hasOwnProperty(userData, "ua"))
                {
                    var unlockHelpersTpm = userData["ua"];
                    unlockHelpersTpm.SetJsonType(JsonType.Array);
                    unlocksHelpers = utils.JsonDataAdapter.toArray(unlockHelpersTpm).ToList();
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "ul"))
                {
                    JsonData temp = userData["ul"];
                    // A non-array "ul" is replaced by a new empty array, which leaves unlocks
                    // empty and lets unlockCountSet compute _unlock from no entries.
                    if (!temp.IsArray)
                    {
                        temp = new JsonData();
                        temp.SetJsonType(JsonType.Array);
                    }
                    unlocks = JsonDataAdapter.toArray(temp);
                    MUserParsingHelper.unlockCountSet(unlocks, out _unlock);
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "ie"))
                {
                    // "ie" is an absolute unix end time; subtracting now gives the remaining
                    // seconds, clamped at 0. For example, ie 1000 at time 940 gives 60, and at
                    // time 1100 gives 0.
                    var serverUnlimTime = (int)userData["ie"] - _time.unixTimeStamp();
                    unlimitedEnergyTime = serverUnlimTime >= 0 ? serverUnlimTime : 0;
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "rt"))
                {
                    this.regTime = utils.JsonDataAdapter.toLong(userData["rt"]);
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "v"))
                {
                    this.vipStatusInfo = userData["v"];
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "x"))
                {
                    this.needShowBDWin = (int)userData["x"];
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "y"))
                {
                    this.serverBirthDay = (string)userData["y"];
                }

                // && binds tighter than ||, so this reads as ("nn" present and non-null) or ("ni"
                // present and non-null).
                if (JsonDataAdapter.hasOwnProperty(userData, "nn") && userData["nn"] != null || JsonDataAdapter.hasOwnProperty(userData, "ni") && userData["ni"] != null)
                {
                    needSendName = true;
                }

                if (JsonDataAdapter.hasOwnProperty(userData, "tr"))
                {
                    tournamentGameCounter = (int)userData["tr"];
                }
            }

            // "c" is the bank multiplier. Only a value above 1 reads "at" and starts the timer
            // through bankFactorTime; a value of 1 or less sets bankFactor but leaves the timer
            // state as it was.
            if (JsonDataAdapter.hasOwnProperty(serverObj, "bk"))
            {
                JsonData bankBuusterData = serverObj["bk"];
                bankFactor = float.Parse(bankBuusterData["c"].ToString());

                if (bankFactor > 1F)
                    bankFactorTime = Convert.ToInt32(bankBuusterData["at"].ToString());
            }

            JsonData progress;
            // With "bp" present the model takes the new data; without it an active model is
            // deactivated, so the offer disappears when the server stops sending it.
            if (JsonDataAdapter.hasOwnProperty(serverObj, "bp"))
            {
                nPayOfferModel.updateData(serverObj["bp"]);
            }
            else if (nPayOfferModel != null && nPayOfferModel.active())
            {
                nPayOfferModel.deactivate();
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "p"))
            {
                // The map progress list is cleared and rebuilt from progress "m". Keys "i", "g",
                // "s" and "w" are required for each entry, while "at" and "ig" are optional and
                // otherwise keep their defaults.
                _mapProgres.Clear();
                progress = serverObj["p"];
                for (int index = 0; index < progress["m"].Count; index++)
                {
                    JsonData value = progress["m"][index];
                    MapProgressData mapProgressData = new MapProgressData
                    {
                        Id = JsonDataAdapter.toInt(value["i"]),
                        GoldCount = JsonDataAdapter.toInt(value["g"]),
                        StarsCount = JsonDataAdapter.toInt(value["s"]),
                        WinCount = JsonDataAdapter.toInt(value["w"])
                    };

                    if (JsonDataAdapter.hasOwnProperty(value, "at"))
                    {
                        mapProgressData.Attempts = JsonDataAdapter.toInt(value["at"]);
                    }


                    if (JsonDataAdapter.hasOwnProperty(value, "ig"))
                    {
                        // The bool is parsed from the node's string form.
                        mapProgressData.IsGold = bool.Parse(value["ig"].ToString());
                    }

                    _mapProgres.Add(mapProgressData);
                }

                if (JsonDataAdapter.hasOwnProperty(progress, "ce"))
                {
                    if (progress["ce"] != null)
                        _progressChest = new List<JsonData>(JsonDataAdapter.toArray(progress["ce"]));
                }

                if (JsonDataAdapter.hasOwnProperty(progress, "bm"))
                {
                    _bonusLevels = MUserParsingHelper.parseBonusLevels(progress["bm"]);
                }

                var mapData = JsonDataAdapter.hasOwnProperty(progress, "m") ? progress["m"] : null;
                // The map is recreated from the same "m" node that filled _mapProgres above.
                map = _mapFactory.Create(mapData);
                // The level comes from "c" and is capped at 433, and currentLevelId mirrors it.
                // For example, c = 500 gives both 433, raising the level event twice, and c = 12
                // gives both 12.
                level = (int)progress["c"];

                if (level > 433)
                {
                    currentLevelId = level = 433;
                }
                else
                {
                    currentLevelId = level;
                }
                // "b" is read without a presence check, so progress data must include it.
                _post = (int)progress["b"];
                if (JsonDataAdapter.hasOwnProperty(progress, "ch"))
                {
                    _chiefHelpsState = utils.JsonDataAdapter.toArray(progress["ch"]);
                }
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "i"))
            {
                items = new MItems(serverObj["i"], _itemsXml, _gameXML);
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "t"))
            {
                initializationTask(serverObj["t"]);
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "g"))
            {
                gifts = JsonDataAdapter.toArray(serverObj["g"]).ToList();
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "d") && JsonDataAdapter.hasOwnProperty(serverObj["d"], "a"))
            {
                actions = serverObj["d"]["a"];
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "ur"))
            {
                JsonData[] unlockAskersData = JsonDataAdapter.toArray(serverObj["ur"]);
                unlocksAskers = unlockAskersData.ToList();
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "fe"))
            {
                openFirstOffer = (bool)serverObj["fe"];
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "pa"))
            {
                openForPayers = (bool)serverObj["pa"];
            }

            // The offers come from _offersXml on every update, whatever the server object
            // contains.
            JsonData temptActiveActionsList = _offersXml.getActiveActionsList();
            if (temptActiveActionsList != null)
            {
                JsonData activeActionsList = temptActiveActionsList;
                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1000"))
                {
                    firstOffer.Add(activeActionsList["1000"]);
                }
                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1001"))
                {
                    firstOffer.Add(activeActionsList["1001"]);
                }
                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1002"))
                {
                    firstOffer.Add(activeActionsList["1002"]);
                }
                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1003"))
                {
                    secondOffer = activeActionsList["1003"];
                }
                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1005"))
                {
                    secondOffer = activeActionsList["1005"];
                }
                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1006"))
                {
                    secondOffer = activeActionsList["1006"];
                }
                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1007"))
                {
                    secondOffer = activeActionsList["1007"];
                }
                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1009"))
                {
                    secondOffer = activeActionsList["1009"];
                }

                // The beginner offers are refreshed from the same list, and absent keys null them
                // out.
                updateBeginnerOffer(activeActionsList);


                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1010"))
                {
                    offerAfterLose = activeActionsList["1010"];
                }

                if (JsonDataAdapter.hasOwnProperty(activeActionsList, "1004"))
                {
                    startLvlOffer = activeActionsList["1004"];
                }

                // "ofl" is only looked at when the XML offers list exists, since it is nested in
                // that branch.
                if (JsonDataAdapter.hasOwnProperty(serverObj, "ofl"))
                {
                    JsonData offerForTourFeedBack = serverObj["ofl"];
                    if (JsonDataAdapter.hasOwnProperty(offerForTourFeedBack, "s"))
                    {
                        activeOfferFB = (int)offerForTourFeedBack["s"];
                    }

                    if (JsonDataAdapter.hasOwnProperty(offerForTourFeedBack, "l"))
                    {
                        listOfferFB = JsonDataAdapter.toArray(offerForTourFeedBack["l"]).ToList();
                    }
                }

                // Stored last, after all offer slots have been read from it.
                allOffers = activeActionsList;
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "sm"))
            {
                showUpdateWin = (bool)serverObj["sm"];
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "pm"))
            {
                energySets = serverObj["pm"];
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "ap"))
            {
                JsonData asks = serverObj["ap"];
                // An "ap" object must contain "rh", "sh" and "rl"; each becomes a fresh list and
                // raises its own OnChanged.
                friendsWhomISentEnergyRequest = JsonDataAdapter.toArray(asks["rh"]).ToList();
                friendsWhoHaveHelpedMe = JsonDataAdapter.toArray(asks["sh"]).ToList();
                friendsWhoAreAskingForEnergy = JsonDataAdapter.toArray(asks["rl"]).ToList();
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "a"))
            {
                // An "a" object must contain "c", "b", "a", "d", "mai" and "ai"; the count of
                // remaining asks is derived from the last two.
                JsonData askPremiumAsks = serverObj["a"];
                friendsWhomISentPremiumRequest = JsonDataAdapter.toArray(askPremiumAsks["c"]).ToList();
                friendsWhoHaveHelpedMePremium = JsonDataAdapter.toArray(askPremiumAsks["b"]).ToList();
                friendsWhoAreAskingForPremium = JsonDataAdapter.toArray(askPremiumAsks["a"]).ToList();
                premiumRequestCount = (int)askPremiumAsks["d"];
                maxAskPremiumItems = (int)askPremiumAsks["mai"];
                currentAskPremiumItems = (int)askPremiumAsks["ai"];
                haveAsksPremiumItems = maxAskPremiumItems - currentAskPremiumItems;
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "m"))
            {
                notifyMessages = JsonDataAdapter.toArray(serverObj["m"]).ToList();
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "vq"))
            {
                viralQuestInfo = serverObj["vq"];
                // Runs right after viral quest info has been replaced.
                checkMembership();
            }
            if (JsonDataAdapter.hasOwnProperty(serverObj, "aa"))
            {
                JsonData activeActions = serverObj["aa"];
                // Built as a new object, so an array-shaped "aa" results in an empty
                // activeActionsList.
                JsonData activeActionsTimeCheck = new JsonData();
                activeActionsTimeCheck.SetJsonType(JsonType.Object);

                if (!activeActions.IsArray && !string.IsNullOrEmpty(activeActions.ToString()))
                {
                    foreach (string key in ((System.Collections.IDictionary)activeActions).Keys)
                    {
                        JsonData activeActionsItem = activeActions[key];
                        activeActionsTimeCheck[key] = activeActionsItem;
                        if ((JsonDataAdapter.hasOwnProperty(activeActionsItem, "end_time") && ((int)activeActionsItem["end_time"] - Game.instance.serverTime) > 0))
                        {
                            activeActionsTimeCheck[key] = activeActionsItem;
                        }
                    }
                }

                activeActionsList = activeActionsTimeCheck;

                // offerAfterLoseActive is refreshed only from an object-shaped "aa" that contains
                // "1010".
                if (activeActions.IsObject && JsonDataAdapter.hasOwnProperty(activeActions, "1010"))
                {
                    offerAfterLoseActive = activeActions["1010"];
                }                
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "su"))
            {
                secondsToUpdate = (int)serverObj["su"];
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "to"))
            {
                appPlayersTourney = JsonDataAdapter.toArray(serverObj["to"]);
            }

            if (JsonDataAdapter.hasOwnProperty(serverObj, "uto"))
            {
                appUserTourney = serverObj["uto"];
            }

            // buy again offer
            var buyAgainOffer = _specialOffersXml.getNextBenefitData();
            // The next special-offer benefit's "bn" node is used when it has entries; otherwise an
            // empty JsonData is stored, so offerBuyAgain is never null after update.
            offerBuyAgain = buyAgainOffer["bn"].Count > 0
                            ? buyAgainOffer["bn"]
                            : new JsonData();

            // Both helpers parse the same server object after the user fields are set.
            _fakeOpeningItemUtil.parse(serverObj);

            _interactWithQuiz.parseServerData(serverObj);

            // A single USER_UPDATE with null values marks the end of the batch; listeners that
            // want a consistent snapshot can wait for it instead of reacting to each field event.
            WindowModelHelper.safeCall(OnChanged, USER_UPDATE, null, null);
        }

        /// <summary>
        /// The kitchen progress is serialized to JSON and parsed back so it follows exactly the
        /// same key-driven path as server data.
        /// </summary>
        public void update(kitchenLib.TKitchen.Progress progress)
        {
            JsonData serverObj = Json.ToObject(Json.ToJson(progress, false, false));
            update(serverObj);
        }

        // Section of FB Offers
        void onFlashVarsUpdateHandler(string type, object arg2, object arg3)
        {
        }

        private void checkMembership()
        {
        }        

        /// <summary>
        /// Offer 1008 sets beginnersKitOffer and, when it has "ls", the static level on
        /// OfferBeginnersKitModel. The presence of 1015 alone gates both 1015 and 1016; 1016 is
        /// then read by indexer and its "ls" sets OfferBeginnerSuperModel.levelWin. Missing keys
        /// null the corresponding offers.
        /// </summary>
        public void updateBeginnerOffer(JsonData objOf)
        {
            if (JsonDataAdapter.hasOwnProperty(objOf, "1008"))
            {
                beginnersKitOffer = objOf["1008"];
                if (JsonDataAdapter.hasOwnProperty(beginnersKitOffer, "ls"))
                {
                    OfferBeginnersKitModel.levelWin = (int)beginnersKitOffer["ls"];
                }
            }
            else
            {
                beginnersKitOffer = null;
            }

            if (JsonDataAdapter.hasOwnProperty(objOf, "1015"))
            {
                goodBeginnerSetOffer = objOf["1015"];
                superBeginnerSetOffer = objOf["1016"];
                if (JsonDataAdapter.hasOwnProperty(superBeginnerSetOffer, "ls"))
                {
                    Kitchen.OfferBeginnerSuperModel.levelWin = (int)superBeginnerSetOffer["ls"];
                };
            }
            else
            {
                goodBeginnerSetOffer = null;
                superBeginnerSetOffer = null;
            }
        }

        /// <summary>
        /// Null data is ignored and keeps the current tasks. Otherwise the raw data is stored for
        /// changeLanguage, parsed with Game.instance.tasksXml, and passed through updateTask(),
        /// which rebuilds the completed list and persists it.
        /// </summary>
        void initializationTask(JsonData data)
        {
            if (data == null)
            {
                return;
            }

            _currentTasksData = data;
            tasks = MUserParsingHelper.parseTasks(_currentTasksData, Game.instance.tasksXml);
            updateTask();
        }

        /// <summary>
        /// A stored state for the character wins. Otherwise the result is 2 when the player's level
        /// is at or below levelID, and 1 when the player is past it. For example, level 10 with
        /// levelID 10 gives 2, and with levelID 5 gives 1.
        /// </summary>
        public int getChiefHelpState(int characterID, int levelID)
        {
            if (_chiefHelpsState != null)
            {
                for (int i = 0; i < _chiefHelpsState.Length; i++)
                {
                    if ((int)_chiefHelpsState[i]["i"] == characterID)
                    {
                        return (int)_chiefHelpsState[i]["s"];
                    }
                }
            }
            if (level <= levelID)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Returns the first task of the given type, or null; when several tasks share a type, only
        /// the first is reachable through this overload.
        /// </summary>
        private Task GetTask(TaskType type)
        {
            return tasks.Find(x => x.needType == type);
        }

        private Task GetTask(TaskType type, string needId)
        {
            return tasks.Find(x => x.needType == type && x.needId == needId);
        }

        /// <summary>
        /// A task can level up while its progress has reached need and it is below Task.MAX_LEVEL.
        /// </summary>
        private bool CheckTaskProgress(Task taskToCheck)
        {
            return taskToCheck.progress >= taskToCheck.need && taskToCheck.currentLevel < Task.MAX_LEVEL;
        }

        /// <summary>
        /// Either replaces the progress or adds to it when add is true, stamps the update time, and
        /// keeps skipping levels while the threshold is still met, so one large gain can advance
        /// several levels. Unknown types return silently.
        /// </summary>
        public void updateTask(TaskType type, int progress, bool add = false)
        {
            if (tasks == null)
            {
                return;
            }
            Task currentTask = GetTask(type);
            if (currentTask != null)
            {
                currentTask.progress = add ? (currentTask.progress + progress) : progress;

                currentTask.lastUpdateTime = Engine.Utils.unixTime();

                while (CheckTaskProgress(currentTask))
                {               
                    currentTask.SkipTaskLevel();
                }
                updateServerTaskData();
            }
        }

        /// <summary>
        /// Same flow as the type-only overload, but the task must match both type and needId.
        /// </summary>
        public void updateTask(TaskType type, string needId, int progress, bool add = false)
        {
            if (tasks == null)
            {
                return;
            }
            Task currentTask = GetTask(type, needId);
            if (currentTask != null)
            {
                currentTask.progress = add ? (currentTask.progress + progress) : progress;

                currentTask.lastUpdateTime = Engine.Utils.unixTime();

                while (CheckTaskProgress(currentTask))
                {
                    currentTask.SkipTaskLevel();
                }

                updateServerTaskData();
            }
        }

        public void updateTask(Task task, int progress)
        {
            // A task already at MAX_LEVEL has its progress pinned to need instead of taking the
            // new value.
            task.progress = task.currentLevel >= Task.MAX_LEVEL ? task.need : progress;

            task.lastUpdateTime = Engine.Utils.unixTime();

            while (CheckTaskProgress(task))
            {
                task.SkipTaskLevel();
            }

            updateServerTaskData();
        }  

        /// <summary>
        /// The tasks are serialized by updateTasksJson and parsed back to JsonData before being
        /// handed to LocalDataManager.updateTaskData.
        /// </summary>
        public void updateServerTaskData()
        {
            JsonData serverObj = Json.ToObject(updateTasksJson());
            LocalDataManager.updateTaskData(serverObj);
        }

        /// <summary>
        /// Applies one level result to every task according to its type, then rebuilds the
        /// completed list, persists, and returns the task JSON. With a null progress only those
        /// last three steps run.
        /// </summary>
        public string updateTask(Progress progress = null)
        {

            if (progress != null)
            {
                foreach (var task in tasks)
                {            
                    switch (task.needType)
                    {
                        case TaskType.coins:
                            // coins and mans simply accumulate the level's coins or clients.
                            updateTask(task, task.progress + progress.coins);
                            break;

                        case TaskType.mans:
                            updateTask(task, task.progress + progress.clients);
                            break;

                        case TaskType.noBurned:
                            // With zero burned dishes, a win adds 1 and a loss keeps the count;
                            // any burned dish resets it to 0. For example, 3 with a clean win
                            // becomes 4, and 3 with one burned dish becomes 0. noClientsLose
                            // applies the same rule to lost clients.
                            updateTask(task, progress.burnDishes == 0 ? progress.levelWin ? (task.progress + 1) : task.progress : 0);
                            break;

                        case TaskType.noClientsLose:
                            updateTask(task, progress.loserClients == 0 ? progress.levelWin ? (task.progress + 1) : task.progress : 0);
                            break;

                        case TaskType.winLevelCombo:
                            // A win extends the streak by 1 and a loss resets it to 0.
                            updateTask(task, progress.levelWin ? (task.progress + 1) : 0);
                            break;

                        case TaskType.winLevelComboDay:
                            // The streak resets when the last update happened before today's
                            // midnight or when the level was lost. For example, a last update
                            // yesterday followed by a win today gives 0, and a second win on the
                            // same day adds 1.
                            var now = DateTime.Now.Date;
                            var lastWinTime = Engine.Utils.UnixTimeStampToDateTime(task.lastUpdateTime);
                            updateTask(task, now > lastWinTime || !progress.levelWin ? 0 : task.progress + 1);
                            break;

                        case TaskType.mapLevelsWin:
                            // needId holds the map id as a string; each level id counts once
                            // through completedMapLevels, so replaying a level adds nothing.
                            if (progress.mapId == System.Int32.Parse(task.needId))
                            {
                                JsonData localLevelData = new JsonData();
                                localLevelData.SetJsonType(JsonType.Object);
                                localLevelData[field_level] = progress.levelId;
                                if (!task.completedMapLevels.Contains(progress.levelId))
                                {
                                    task.completedMapLevels.Add(progress.levelId);
                                    updateTask(task, (task.progress + 1));
                                }
                            }
                            break;

                        default:
                            break;
                    }

                }


            }
            updateCompletedTaskList();
            updateServerTaskData();

            var result = updateTasksJson();
            return result;
        }

        /// <summary>
        /// A new list is built each time so that the completeTask setter sees a different reference
        /// and can find the newly completed task.
        /// </summary>
        public void updateCompletedTaskList()
        {
            var task = new List<Task>();
            for (int i = 0; i < tasks.Count; i++)
            {
                var item = tasks[i];
                if (item.IsComplete())
                {
                    task.Add(item);
                }
            }
            completeTask = task;
        }

        /// <summary>
        /// Returns an empty string when tasks is null; otherwise an object keyed by task id string
        /// holding c, s, lrs, lss, t and ml. Dictionary.Add throws if two tasks share an id.
        /// </summary>
        public string updateTasksJson()
        {
            if (tasks == null)
            {
                return "";
            }
            Dictionary<string, object> taskData = new Dictionary<string, object>();
            for (int i = 0; i < tasks.Count; i++)
            {
                Task currentTask = tasks[i];
                taskData.Add(currentTask.id.ToString(), new Dictionary<string, object>
                {
                    { "c", currentTask.progress },
                    { "s", currentTask.currentLevel },
                    { "lrs", currentTask.lastReceivedStar },
                    { "lss", currentTask.lastSkippedStar },
                    { "t", currentTask.lastUpdateTime },
                    { "ml", currentTask.completedMapLevels }
                });
            }
            return Json.ToJson(taskData, false, false);
        }

        /// <summary>
        /// Winning the current frontier level with at least one star advances level and runs the
        /// quiz check. For example, level 7, location 7 and 2 stars make level 8. A location code
        /// equal to the record count appends a new record; otherwise the existing record is raised
        /// field by field.
        /// </summary>
        public void updateLevel(MLocation location, int currentLevelGold, int currentLevelStars, int currentWinCount, int attemptsCount, bool isGold)
        {
            if (location.code == level && currentLevelStars > 0)
            {
                level++;
                _interactWithQuiz.checkState();
            }

            // Если ушли дальше опыта то нужно добавить новый
            if (location.code == _mapProgres.Count)
            {
                // The location code equals the number of stored records, so the result belongs in
                // a new record at the end.
                openNextLevel(currentLevelGold, currentLevelStars, currentWinCount, location.code, attemptsCount, isGold);
            }
            else
            {
                // A record with this id must exist; Find returns null otherwise and the next line
                // would throw.
                MapProgressData levelProgress = _mapProgres.Find(x => x.Id == location.code);
                // IsGold is overwritten on every result, unlike the other fields, which only ever
                // rise.
                levelProgress.IsGold = isGold;
                if (levelProgress.StarsCount < currentLevelStars)
                {
                    levelProgress.StarsCount = currentLevelStars;
                    map.update(_mapProgres);
                }

                if (levelProgress.GoldCount < currentLevelGold)
                {
                    levelProgress.GoldCount = currentLevelGold;
                    map.update(_mapProgres);
                }

                if (levelProgress.WinCount < currentWinCount)
                {
                    levelProgress.WinCount = currentWinCount;
                    map.update(_mapProgres);
                }

                if (levelProgress.Attempts < attemptsCount)
                {
                    levelProgress.Attempts = attemptsCount;
                    map.update(_mapProgres);
                }
            }
        }

        /// <summary>
        /// Negative values are stored as 0. A negative levelGold, including the default call with
        /// no arguments, also increments level; the call from updateLevel passes real values and so
        /// leaves level alone. For example, openNextLevel(3, 2, 1, 7, 4, false) appends record 7
        /// with 3 gold.
        /// </summary>
        public void openNextLevel(int levelGold = -1, int levelStars = -1, int winCount = -1, int id = -1, int attempts = 0, bool isgold = false)
        {
            MapProgressData userLevelData = new MapProgressData();
            userLevelData.GoldCount = levelGold < 0 ? 0 : levelGold;
            userLevelData.StarsCount = levelStars < 0 ? 0 : levelStars;
            userLevelData.WinCount = winCount < 0 ? 0 : winCount;
            userLevelData.Id = id;
            userLevelData.Attempts = attempts;
            userLevelData.IsGold = isgold;
            _mapProgres.Add(userLevelData);

            if (levelGold < 0)
            {
                level++;
            }

            map.update(this._mapProgres);
        }

        public List<RewardAnimationStruct> RewardAnimations { get; private set; }

        /// <summary>
        /// Adds the reward only when it is absent and removes it only when it is present, so
        /// repeated calls do not create duplicates.
        /// </summary>
        public void UpdateRewardAnimations(RewardAnimationStruct reward, bool remove = false)
        {
            if (remove)
            {
                if (RewardAnimations.Contains(reward))
                {
                    RewardAnimations.Remove(reward);
                }
            }
            else
            {
                if (!RewardAnimations.Contains(reward))
                {
                    RewardAnimations.Add(reward);
                }
            }
        }

        /// <summary>
        /// Raises stored gold and stars only upward. The entry for location.code must already
        /// exist, for example from openBonusLevel; otherwise the dictionary indexer throws.
        /// </summary>
        public void updateBonusLevel(MLocation location, int currentLevelGold, int currentLevelStars)
        {
            if (this._bonusLevels[location.code].GoldCount < currentLevelGold)
            {
                this._bonusLevels[location.code].GoldCount = currentLevelGold;
            }
            if (this._bonusLevels[location.code].StarsCount < currentLevelStars)
            {
                this._bonusLevels[location.code].StarsCount = currentLevelStars;
            }
        }

        /// <summary>
        /// Returns the task with that id, or null when none matches.
        /// </summary>
        public Task getTask(int taskId)
        {
            return tasks.Find(x => x.id == taskId);
        }

        /// <summary>
        /// Reloads values that come from the game XML: energyAddTime, maxLevelCount as the number
        /// of location nodes, and the unlocks XML. It then re-parses tasks from the stored data. It
        /// needs _unlocksAll from init.
        /// </summary>
        public override void changeLanguage()
        {
            base.changeLanguage();

            energyAddTime = XmlDataAdapter.attrAsInt(this._gameXML["maps"], field_energyTime);
            maxLevelCount = this._gameXML["locations"].ChildNodes.Count;

            _unlocksAll.xml = this._gameXML[field_unlocks];
            initializationTask(_currentTasksData);
        }

        /// <summary>
        /// Returns null for a bonus level that has not been opened or loaded.
        /// </summary>
        public MapProgressData getBonusLevelData(int id)
        {
            MapProgressData result;
            if (_bonusLevels.TryGetValue(id, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Overwrites any existing entry with a zero record whose ActiveDate is the current server
        /// time plus the location's activedTime attribute.
        /// </summary>
        public MapProgressData openBonusLevel(int id)
        {
            MapProgressData newProgress = new MapProgressData() { GoldCount = 0, StarsCount = 0, ActiveDate = Game.instance.serverTime + XmlDataAdapter.attrAsInt(Game.instance.getLocation(id.ToString(), true), "activedTime") };
            _bonusLevels[id] = newProgress;

            return newProgress;
        }

        /// <summary>
        /// The sum of eight message lists, capped at 100; for example, 60 gifts and 50
        /// notifications show 100. All eight lists must be set, which happens once update has seen
        /// "g", "ur", "ua", "ap", "a" and "m".
        /// </summary>
        public int countMessages
        {
            get
            {
                var result = gifts.Count + unlocksAskers.Count + unlocksHelpers.Count
                        + friendsWhoAreAskingForEnergy.Count + friendsWhoHaveHelpedMe.Count +
                        friendsWhoAreAskingForPremium.Count + friendsWhoHaveHelpedMePremium.Count +
                        notifyMessages.Count;
                if (result <= 100)
                    return result;
                else
                    return 100;

            }
        }

        /// <summary>
        /// Moves _unlock forward one step, so unlockBlockLevel then reads the following XML unlock.
        /// </summary>
        public void openUnlock()
        {
            _unlock++;
            WindowModelHelper.safeCall(OnChanged, field_openUnlock, false, false);
        }

        /// <summary>
        /// Increments the post counter, points the map zones controller at the current level, and
        /// refreshes the map locations so the change is visible.
        /// </summary>
        public void openPost()
        {
            _post++;
            mapLib.TPlayerZonesController.goToLevel = level;
            Game.instance.updateMapsLocations();
        }

        /// <summary>
        /// Friends with a positive score on the level are ordered by level, descending, and cut to
        /// 3. If the user has a score on levelID + "1" (for example "12" becomes "121"), the third
        /// entry is dropped and the user's own entry is added with level + 1. Finally, one random
        /// app friend is appended with score 0.
        /// </summary>
        public List<FriendListData> getFriendsDataForChallenge(string levelID)
        {
            List<FriendListData> challenges = new List<FriendListData>();
            if (appFriends != null && appFriends.Count > 0)
            {
                foreach (var item in appFriends)
                {
                    if (item.getLocationScore(levelID) > 0)
                    {
                        challenges.Add(toFriendListData(item, levelID));
                    }
                }

            }
            challenges = challenges.OrderByDescending(x => x.level).ToList();

            if (challenges.Count > 3)
            {
                challenges.RemoveRange(3, challenges.Count - 3);
            }

            if (getLocationScore(levelID + "1") > 0)
            {
                if (challenges.Count > 2)
                {
                    challenges.RemoveRange(2, 1);
                }
                FriendListData data = new FriendListData();
                data.level = level + 1;
                data.iconUrl = this.bigImageUrl;
                data.score = Game.instance.user.getLocationScore(levelID);
                data.gender = this.gender;
                challenges.Add(data);
            }

            if (Game.instance.user.appFriends != null && Game.instance.user.appFriends.Count > 0)
            {
                List<BaseUser> tempUser = appFriends.ToList();
                // Random.Range with int arguments excludes the upper bound, so any index of
                // tempUser can be picked.
                challenges.Add(toFriendListData(tempUser[UnityEngine.Random.Range(0, tempUser.Count)], levelID, true));
            }

            return challenges;
        }

        /// <summary>
        /// The name is first and last name joined by a space; score is 0 for the challenge pick and
        /// otherwise the friend's score on levelID.
        /// </summary>
        private FriendListData toFriendListData(BaseUser userData, string levelID, bool forChallenge = false)
        {
            return new FriendListData()
            {
                iconUrl = userData.bigImageUrl,
                gender = userData.gender,
                name = userData.firstname + " " + userData.lastname,
                id = userData.uid,
                score = forChallenge ? 0 : userData.getLocationScore(levelID)
            };
        }
    }
}
