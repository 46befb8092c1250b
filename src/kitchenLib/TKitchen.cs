/*
 * Runs one kitchen level session, from setup to the final result. init takes the location, the
 * chosen boosters, the ingredient and device views and a result callback. It builds kitchen items
 * only for what the location's dishes use, applies the boosters and places the star markers. It
 * then reaches startLevel, whose server reply runs through showStartAnimations, showAllEvents and
 * start to show guests and unpause. Presses go through pressItem to cooking slots, plates or
 * guests. When guests finish, TGuest.onComplete calls locationComplete, which judges the win by
 * gold against the star goal and reports to the server. onMapEndData then updates the user, quests
 * and view, and free clears the shared statics (instance, TGuest state) afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using analytics;
using app;
using Engine;
using itemsLib;
using Kitchen;
using Models;
using sound;
using ui;
using UnityEngine;
using utils;
using Zenject;
using Object = UnityEngine.Object;

namespace kitchenLib
{
    /// <summary>
    /// Implements IObservable through OnChanged, which the paused setter raises with the
    /// field_paused key when the pause state changes.
    /// </summary>
    public class TKitchen: IObservable
    {
        private readonly DiContainer _container;
        private readonly ILog _log;
        private readonly TSounds _tSounds;
        private readonly IMUser _user;
        private readonly IRandom _random;
        private readonly IGame _game;
        private readonly Engine.Localization.ILocalization _localization;
        private readonly Xmls.GameXmlWrapper _gameXML;
        private readonly Net.IServerFacade _serverFacade;
        private readonly IUIManager _uiManager;
        private readonly stat.StatisticsManagerBriviRio _statisticsManagerBriviRio;
        private readonly Engine.Time.ITime _time;
        private readonly Engine.Time.ITimersManager _timersManager;
        private readonly Models.IQuestsManager _questsManager;
        
        /// <summary>
        /// Per-run statistics holder; startLevel creates a fresh one and fills b with the booster
        /// ids of the session.
        /// </summary>
        public class StatisticData
        {
            public List<int> b = new List<int>();
            public List<int> i = new List<int>();

            public StatisticData()
            {
            }
        }

        /// <summary>
        /// The map and location passed to init; loc drives every goal, price and reward lookup
        /// below.
        /// </summary>
        public mapLib.TMap map;
        public mapLib.TLocation loc;

        /// <summary>
        /// Item event nodes shown once by showAllEvents before play starts; cleared there on both
        /// branches so they are not replayed.
        /// </summary>
        public XmlNode[] _listItemsEvents;
        /// <summary>
        /// Active booster nodes. init sets this from the caller's array; UpdateBonusesList replaces
        /// it with a new array when boosters are added or expire.
        /// </summary>
        private XmlNode[] listBonuses;

        /// <summary>
        /// Cloned location XML; shuffleXML reorders its "mans" children in place, so the clone
        /// keeps the location's own XML untouched.
        /// </summary>
        public XmlNode locXML;
        /// <summary>
        /// Number of guests for the level: the count of "man" nodes plus added clients; boosters
        /// and additionalClients change it during play.
        /// </summary>
        public int mansCount;
        public int xmlClientCount;
        /// <summary>
        /// Last levelComplete server reply, stored by onSaveDataAndCheckAnimation and read by
        /// onMapEndData for the "s" star count and the user update.
        /// </summary>
        private LitJson.JsonData _locCompleteServerObject = new LitJson.JsonData();

        public int currentClient;
        public int hpCount;
        public int maxHpCount;
        public List<TGuest> Guests;
        private List<TItem> _itemsList;
        private List<ItemData> _needItemDev;
        private ItemData _nowNeedItemDev;
        public TItemDevice lastItemDev;
        public List<int> prodIds = new List<int>();
        private List<int> techIds = new List<int>();
        /// <summary>
        /// Guest positions that get a monster, filled by updateClientsList at multiples of the
        /// difficulty's "alien" interval.
        /// </summary>
        public List<int> monsterAt = new List<int>();
        public List<int> unknownAt = new List<int>();
        
        public int essentialDishNeed;
        public int essentialDishId;

        public MainGameView KitchenView;

        public float cookingFactor = 1;
        public float cookingFactorFromTutorial = 0f;

        public float dishBurnFactor = 1;
        public DeviceItemSlot BurnedItem;

        public int tipsFactor = 2;
        public int gold;
        /// <summary>
        /// Star count the location had before this run (from loc.getStars()); addLevelReward awards
        /// only stars above it.
        /// </summary>
        public int _oldCountGold;

        /// <summary>
        /// True when the location had no star0 before this run; passed to the view as firstTime.
        /// </summary>
        private bool _firstTime;

        /// <summary>
        /// Timer for the magician hearts mode; setPause stops and restarts it, and
        /// hpMaxMagicianReset nulls it.
        /// </summary>
        private Engine.Time.Timer timer;
        /// <summary>
        /// Hearts blast length in timer units; hpMax divides it by the 25-unit update interval to
        /// get 1000 ticks.
        /// </summary>
        private const int LOVE_MODE_DURATION = 25000;
        private const int LOVE_MODE_DURATION_MAGICIAN = 2;
        private const int ADDITIONAL_CLIENTS = 3;
        public bool _levelComplete;
        public int possibleToLose;
        public static bool startWithGoals;
        /// <summary>
        /// Per-run counters shared statically; start replaces it, and it is sent to the server
        /// through _user.updateTask at level end.
        /// </summary>
        public static Progress progress;
        public int visitorsLost;
        public int essentialDishCount;
        private bool _askAddTime;
        public int addTime;
        public int addClients;
        public ItemXmlData currentFood;
        public bool stay;
        private int _loveModeActivationCounter;
        private Engine.Time.Timer _heartsTimer;
        private Engine.Time.Timer _tipsTimer;
        public int tournamentKitchenCounter;
        public int lotteryFish;
        private Animator _trashCanAnimator;
        public bool patientGuestsMode;
        private Action<KitchenResult> onKitchenEvent;
        /// <summary>
        /// Static handle to the running kitchen; set at the start of init and cleared in free.
        /// </summary>
        public static TKitchen instance;
        public const string field_paused = "paused";
        private bool _paused;
        private float _heartsProgress;

        /// <summary>
        /// Static guest list emptied at each init so guests from a previous run are not kept.
        /// </summary>
        public static List<TGuest> guestsNow = new List<TGuest>();

        public bool lovedYou { get; private set; }

        public bool extraTips { get; private set; }

        public bool isInit { get; private set; }

		/// <summary>
		/// Guest ids offered by the kitchen currently shown in the view; needs setClips to have run
		/// first.
		/// </summary>
		public List<int> AvailableGuestID 
		{
			get 
			{
				return KitchenView.CurrentKitchen.GuestsID;
			}
		}

        /// <summary>
        /// Quest progress gathered during play and applied by CheckIngameQuests at the end. init
        /// resets it to the five streak and long-day entries, and boosters add their own entries on
        /// first use.
        /// </summary>
        public Dictionary<QuestName, QuestUpdateData> IngameQuestUpdateDatas = new Dictionary<QuestName, Models.QuestUpdateData>();

        public System.Action<string, object, object> OnChanged { get; set; }
        
        #region STATISTIC

        private StatisticData _statisticData;

        #endregion
        
        /// <summary>
        /// Resolves every service once from the container; the instance is not usable until
        /// setClips and init have also run.
        /// </summary>
        public TKitchen(DiContainer container)
        {
	        _container = container;
	        _log = _container.Resolve<ILog>();
	        _tSounds = _container.Resolve<TSounds>();
            _user = _container.Resolve<IMUser>();
            _random = _container.Resolve<IRandom>();
            _game = _container.Resolve<IGame>();
            _localization = _container.Resolve<Engine.Localization.ILocalization>();
            _gameXML = _container.Resolve<Xmls.GameXmlWrapper>();
            _serverFacade = _container.Resolve<Net.IServerFacade>();
            _uiManager = _container.Resolve<IUIManager>();
            _statisticsManagerBriviRio = _container.Resolve<stat.StatisticsManagerBriviRio>();
            _time = _container.Resolve<Engine.Time.ITime>();
            _timersManager = _container.Resolve<Engine.Time.ITimersManager>();
            _questsManager = _container.Resolve<Models.IQuestsManager>();
        }

        /// <summary>
        /// Linear search over the kitchen items built in init; returns null when no item has that
        /// id.
        /// </summary>
        public TItem GetItem(int id)
        {
            return _itemsList.Find(item => item.itemId == id);
        }

        /// <summary>
        /// Builds the id list of active boosters from listBonuses, adding HEART_BLAST only while
        /// the hearts mode is on, so the list changes during play.
        /// </summary>
        public List<int> GetActiveBonuses()
        {
            List<int> list = new List<int>();
            for (int i = 0; i < listBonuses.Length; i++)
            {
                list.Add(listBonuses[i].attrAsInt("id"));
            }
            if (lovedYou)
            {
                list.Add(ItemIds.HEART_BLAST);
            }
            return list;
        }

        /// <summary>
        /// Must be called before init, which reads KitchenView for item creation and star markers.
        /// </summary>
        public void setClips(MainGameView view)
		{
			KitchenView = view;
		}

		/// <summary>
		/// Sets up a session. The order matters: boosters and patient mode are read before items
		/// are built, mansCount is set before updateClientsList and the hearts clamp, and the
		/// statistics GUID is created before showNeedItems can start the level on the server.
		/// </summary>
		public void init(mapLib.TMap map, mapLib.TLocation loc, XmlNode[] boosters, Action<KitchenResult> kitchenCallback, List<ItemView> ingridients, List<BaseItemView> devices, GameObject trashCan)
        {
            instance = this;
            Guests = new List<TGuest>();
            this.map = map;
            this.loc = loc;
            listBonuses = boosters;
			onKitchenEvent = kitchenCallback;
            // Static guest state from a previous session must go before new guests are added.
            TKitchen.guestsNow.Clear();
            // Starts paused; start unpauses only after the server has accepted the level.
            paused = true;
            locXML = this.loc.location.xml.Clone();
            initPatientGuestsMode();
            devtodevAnalyticsSend();
            for (int i = 0; i < devices.Count; i++)
            {
                techIds.Add(devices[i].Id);
            }
            for (int i = 0; i < ingridients.Count; i++)
            {
                prodIds.Add(ingridients[i].Id);
            }
            // Empty device slots come through as id 0; removing them keeps CheckDeviceNeed from
            // matching dishes without a device or plate.
            techIds.RemoveAll((int x) => x == 0);
            // Example: 8 "man" nodes and addClients 0 give mansCount 8.
            mansCount = locXML["mans"].getChildrenOfType("man").Count + addClients;
            xmlClientCount = mansCount;
            currentClient = 0;
            // Allowed lost guests from the "lost" attribute plus added clients.
            possibleToLose = locXML["mans"].attrAsInt("lost") + addClients;
            maxHpCount = locXML.attrAsInt("heart");
            updateClientsList();
            // A missing or zero "heart" attribute falls back to three per guest; the next check
            // caps it at 30. Example: 12 guests give 36, then 30; 0 guests give 0, then 30.
            if (maxHpCount == 0)
            {
                maxHpCount = mansCount * 3;
            }
            if (maxHpCount < 1 || maxHpCount > 30)
            {
                maxHpCount = 30;
            }
            essentialDishNeed = locXML["recipes"].attrAsInt("count");
            essentialDishId = locXML["recipes"].attrAsInt("essentialId");
            _itemsList = new List<TItem>();
            _needItemDev = new List<ItemData>();
            // Creates an item only for ingredients some dish recipe uses, so unused ingredient
            // views get no item.
            for (int i = 0; i < prodIds.Count; i++)
            {
                if (CheckIngridientNeed(prodIds[i]))
                {
                    int prodId = prodIds[i];
                    MItem mItem = _user.items.find(prodId);
                    TItem item = newTItem(mItem.code, KitchenView, pressItem);
                    _itemsList.Add(item);
                }
            }
			List<string> items_list = getItemsList(_itemsList);
			List<int> addedTechIds = new List<int>(techIds.Count);
			List<TItem> devicesList = new List<TItem>();
            // Devices and plates are created once per id even if several views share it, and only
            // when a dish uses them as device or plate.
            for (int i = 0; i < techIds.Count; i++)
            {
                if (CheckDeviceNeed(techIds[i]))
                {
                    int techId = techIds[i];
                    if (!addedTechIds.Contains(techId))
                    {
                        addedTechIds.Add(techId);
                        MItem mItem = _user.items.find(techId);
                        TItem item = newTItemDevice();
                        _itemsList.Add(item);
                        devicesList.Add(item);
                        // Device items are resolved without init, so init runs here after the item
                        // is already in both lists.
                        item.init(mItem.code, KitchenView, pressItem);
                        // lastItemDev tracks the latest device added, except once it holds the
                        // device with id 20001, which then stays.
                        if (lastItemDev == null || lastItemDev.itemId != 20001)
                        {
                            lastItemDev = item as TItemDevice;
                        }
                    }
                }
            }
			// Reports the "id:level" strings of devices and ingredients in the level-start
			// analytics event; the temporary lists are not used after this.
			sendStatistics(getItemsList(devicesList), items_list);
			devicesList.Clear();
			items_list.Clear();
			devicesList = null;
            // Streak-type and long-day quests are always tracked; CheckIngameQuests later decides
            // which of them count based on the result.
            IngameQuestUpdateDatas = new Dictionary<QuestName, Models.QuestUpdateData>
            {
                {
                    QuestName.noTrash, new Models.QuestUpdateData
                    {
                        QuestName = QuestName.noTrash,
                        QuestCount = 1
                    }
                },
                {
                    QuestName.antiBurn, new Models.QuestUpdateData
                    {
                        QuestName =  QuestName.antiBurn,
                        QuestCount = 1
                    }
                },
                {
                    QuestName.noClientsLose, new Models.QuestUpdateData
                    {
                        QuestName =  QuestName.noClientsLose,
                        QuestCount = 1
                    }
                },
                {
                    QuestName.winStreak, new Models.QuestUpdateData
                    {
                        QuestName =  QuestName.winStreak,
                        QuestCount = 1
                    }
                },
                {
                    QuestName.longDay, new Models.QuestUpdateData
                    {
                        QuestName =  QuestName.longDay,
                        QuestCount = 1
                    }
                } 
            };
			_statisticsManagerBriviRio.createGameGUID();
            // Either asks the caller for a needed item or, when none is pending, starts the level
            // on the server.
            showNeedItems();
            initBoosters();
            _oldCountGold = loc.getStars();
            _firstTime = !loc.star0;
            // Places each star marker by its gold threshold as a fraction of the three-star gold
            // along the progress bar. Example: thresholds 100, 200, 400 give fractions 0.25, 0.5
            // and 1.0.
            int[] goldForStars = loc.location.getGoldForStars();
            for (int j = 0; j < goldForStars.Length; j++)
            {
                float starFraction = (float)goldForStars[j] / (float)loc.location.goldForStar3;
                float markerX = Vector3.Lerp(KitchenView.progressMarkersStartPoint.position, KitchenView.progressMarkersEndPoint.position, starFraction).x;
                KitchenView.starPoints[j].position = new Vector3(markerX, KitchenView.starPoints[j].position.y);
            }
            int starsForComplete = loc.StarsToWin();
			// Shows the marker for the stars needed to win; a value of 0 uses the first marker
			// instead of index -1.
			KitchenView.starMarkers[starsForComplete > 0 ? starsForComplete - 1 : 0].SetActive(true);
			_trashCanAnimator = trashCan.GetComponent<Animator>();
			// The trash can animator stays off until playTrashAnimation first triggers it.
			_trashCanAnimator.enabled = false;           
			_user.lastPlayedLevelId = loc.id;
            // A location never attempted and never won, other than the first ids, opens the golden
            // door window at the start.
            if (loc.location.attempts == 0 && loc.location.winCount == 0 && loc.id > 1)
            {
                _uiManager.showWindow(typeof(GetGoldenDoorWindow), -1, null, false);
            }
        }

        /// <summary>
        /// Sends the level-start custom event with the user's level, currencies, energy, boosters
        /// and upgrade lists, then opens a progression event named by the one-based level number
        /// (loc.id + 1).
        /// </summary>
        private void sendStatistics(List<string> devicesList, List<string> ingredientsList)
        {
            var param = new DevToDev.CustomEventParams();
            param.AddParam("max_user_level", Game.instance.user.maxOpenLevelId);
            param.AddParam("current_user_level", Game.instance.user.currentLevelId);
            param.AddParam("superbucks", Game.instance.user.gold);
            param.AddParam("crystals", Game.instance.user.money);
            param.AddParam("energy", Game.instance.user.energy);
            // The boosters parameter is added only when boosters were chosen.
            if (listBonuses.Length != 0) param.AddParam("boosters", getBoostersIds(listBonuses));
            param.AddParam("cookware_uprgade", string.Join(",", devicesList.ToArray()));
            param.AddParam("ingredients_uprgade", string.Join(",", ingredientsList.ToArray()));
            DevToDevController.instance.customEvent("Level_Start", param);
            
            var locParam = new DevToDev.LocationEventParams();
            locParam.SetDifficulty(loc.levelDifficulty);
            DevToDev.Analytics.StartProgressionEvent((loc.id + 1).ToString(), locParam);
        }
		
        /// <summary>
        /// Formats each item as "itemId:level", for example "101:2".
        /// </summary>
        private List<string> getItemsList(List<TItem> itemsList)
		{
			var list = new List<string>();
			foreach (var item in itemsList)
			{
				list.Add(string.Format("{0}:{1}", item.itemId, item.CurrentLevel));
			}
			return list;
		}

		private string getBoostersIds(XmlNode[] boosters)
		{
			var list = new List<string>();
			foreach (var booster in boosters)
			{
				list.Add(booster.attrAsString("id"));
			}
			return string.Join(",", list.ToArray());
		}

		/// <summary>
		/// True when any dish of the location has this ingredient in its recipe.
		/// </summary>
		private bool CheckIngridientNeed(int id)
        {
            for (int i = 0; i < loc.location.Dishes.Count; i++)
            {
                if (loc.location.Dishes[i].Recipe.Contains(id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any dish uses this id as its cooking device or its plate.
        /// </summary>
        private bool CheckDeviceNeed(int id)
        {
            for (int i = 0; i < loc.location.Dishes.Count; i++)
            {
                if (loc.location.Dishes[i].DeviceId == id || loc.location.Dishes[i].PlateId == id)
                {
                    return true;
                }
            }
            return false;
        }

        private void ClickOnDevice(int id)
        {
        }

        /// <summary>
        /// Ingredients marked AdditionalIngridient go straight onto a plate; all others start
        /// cooking on the device named by the view.
        /// </summary>
        private void ClickOnIngridient(int id, int cookDeviceId, int priority)
        {
	        if (((ItemView)_itemsList.Find(i => i.itemId == id).View).AdditionalIngridient)
		        AddDishToPlate(id, cookDeviceId, priority);
	        else
	        {
		        var cookDevice = _itemsList.Find(d => d.itemId == cookDeviceId) as TItemDevice;
                Debug.Log("TKitchen cookDeviceId " + cookDeviceId + " device " + cookDevice);
                // A device that cannot multicook takes nothing while any slot is busy.
                if (!cookDevice.View.Multicook && cookDevice.HasBusySlot()) return;
				// Parallel devices start cooking in every slot that is free in one press; other
				// devices start one free slot. A null free slot is skipped.
				if (cookDevice.View.ParalelCook)
				{
			        for (var i = 0; i < cookDevice.View.SlotCount(); i++)
			        {
				        var slot = cookDevice.GetFreeSlot();
				        slot?.StartCooking();
					}
				}
				else
			        cookDevice.GetFreeSlot()?.StartCooking();
	        }
        }

        /// <summary>
        /// Serves the first enabled guest that wants this dish. The dish data is looked up by dish
        /// id and, failing that, by ingredient id. A guest with no dishes left is removed from
        /// Guests; false means nobody wanted it.
        /// </summary>
        public bool GiveDishToClient(int dishId)
        {
	        for (var i = 0; i < Guests.Count; i++)
	        {
		        var client = Guests[i];
		        if (client.ClientNeedThis(dishId) && client.enabledClient)
		        {
			        var dish = Game.instance.dishesXml.GetDishData(dishId) ??
			                   Game.instance.dishesXml.GetDishDataByIngridient(dishId);
			        client.giveDish(dish);
			        if (client.DishCount == 0) Guests.RemoveAt(i);
			        return true;
		        }
	        }

	        return false;
        }
        
        public bool AddDishToPlate(int dishId, int plateId, int priority)
        {
	        // Offers the ingredient to the plate's slots in order and stops at the first slot that
	        // accepts it.
	        var plate = KitchenView.GetDevice(plateId) as PlateDeviceView;
	        for (var i = 0; i < plate.SlotCount; i++)
		        if (plate[i].AddIngridient(dishId, priority))
			        return true;

	        return false;
        }

        /// <summary>
        /// Pauses only timers that are running and not yet paused, and resumes only paused ones, so
        /// repeated calls with the same state do nothing.
        /// </summary>
        private void pausePanelHandler(bool isPaused)
        {
            if (isPaused)
            {
                if (_heartsTimer != null && _heartsTimer.isStarted && !_heartsTimer.isPaused)
                    _heartsTimer.pause();
                if (_tipsTimer != null && _tipsTimer.isStarted && !_tipsTimer.isPaused)
                    _tipsTimer.pause();
            }
            else
            {
                if (_heartsTimer != null && _heartsTimer.isPaused)
                    _heartsTimer.resume();
                if (_tipsTimer != null && _tipsTimer.isPaused)
                    _tipsTimer.resume();
            }
        }

        public void cookDishOnTechnik(int type)
        {
            if (_itemsList == null)
            {
                return;
            }
            foreach (TItem kitchenItem in _itemsList)
            {
                TItemDevice item = kitchenItem as TItemDevice;
                if (item != null && item.itemType == type)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reports the busy flag of the first device of that type; false when no such device exists
        /// or items are not built yet.
        /// </summary>
        public bool techIsBusy(int type)
        {
            if (_itemsList != null)
            {
                foreach (TItem kitchenItem in _itemsList)
                {
                    TItemDevice item = kitchenItem as TItemDevice;
                    if (item != null && item.itemType == type)
                    {
                        return item.busy;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Called from init with no item, and again with the item the player got. A non-null item
        /// with a positive count shifts the first needed item off the queue. An empty queue starts
        /// the level; otherwise the callback is asked for the first needed item.
        /// </summary>
        public void showNeedItems(MItem mItem = null)
        {
            if (mItem != null && mItem.count > 0)
            {
                CollectionsAdapter.shift(_needItemDev);
            }
            if (_needItemDev == null || _needItemDev.Count < 1)
            {
                startLevel();
                return;
            }
            _nowNeedItemDev = _needItemDev[0];
            _log.logFormat("NEEDED ITEM: {0}", _nowNeedItemDev.id);
            _statisticsManagerBriviRio.addTagPlace = "startlevel";
			onKitchenEvent(new KitchenResult
			{
				type = "RESULT_NEED_ITEM",
				needItemData = _nowNeedItemDev
			});
        }

        /// <summary>
        /// Tears down a session: stops sounds, updates the map with the result, frees reward chests
        /// and guests in every place, resets the TGuest statics, clears devices and stops both
        /// booster timers. After this the instance handle is null and the items list holds only
        /// nulls.
        /// </summary>
        public void free(bool lose = false)
        {
            SoundVO soundVO = new SoundVO();
            soundVO.lose = lose;
            WindowModelHelper.safeCall(Game.instance.OnChanged, SoundConstants.STOP_ALL_SOUNDS, soundVO, null);
            Game.instance.updateMapsLocations(this._levelComplete);
            int i = 0;
            while (i < TGuest.rewardChests.Count)
            {
                TGuest.rewardChests[i].free();
                i++;
            }
            TGuest.rewardChests.Clear();
            TGuest.gloomMode = false;
            TGuest.showUnknownRecipe = false;
            int placesCount = (TGuest.placesMask != null) ? TGuest.placesMask.Length : 0;
            i = 0;
            while (i < placesCount)
            {
                TGuest guest = TGuest.placesMask[i];
                if (guest != null)
                {
                    guest.free(null);
                    TGuest.placesMask[i] = null;
                }
                i++;
            }
            TGuest.withoutOldJapanese = false;
            TGuest.mansXML = null;
			instance = null;
            for (int j = 0; j < _itemsList.Count; j++)
            {
                if (_itemsList[j] is TItemDevice)
                    ((TItemDevice)_itemsList[j]).Clear();
                _itemsList[j] = null;
            }
            if (_heartsTimer != null)
            {
                _heartsTimer.stop();
                _heartsTimer = null;
            }
            if (_tipsTimer != null)
            {
                _tipsTimer.stop();
                _tipsTimer = null;
            }
			_loveModeActivationCounter = 0;
			patientGuestsMode = false;
        }

        /// <summary>
        /// Records the booster ids for statistics and sends the level start with the comma-joined
        /// ids and the game GUID; success goes to showStartAnimations and failure to
        /// errorStarlLevel.
        /// </summary>
        private void startLevel()
		{
			_statisticData = new StatisticData();
			var strings = new List<string>();
			for (var i = 0; i < listBonuses.Length; i++)
			{
				var node = listBonuses[i];
				strings.Add(node.attrAsString("id"));
				_statisticData.b.Add(node.attrAsInt("id"));
			}
            var gameGuid = _statisticsManagerBriviRio.getGameGUID();
			_serverFacade.levelStart(showStartAnimations, errorStarlLevel, loc.id.ToString(), string.Join(",", strings.ToArray()), loc.isBonusLevel, gameGuid);
		}

        /// <summary>
        /// Also used as the failure callback of levelComplete. Error code "112" opens the error
        /// popup with that code; any other error shows the localized connection-error message box.
        /// Window failures are only logged.
        /// </summary>
        private void errorStarlLevel(string error)
        {
	        _log.logErrorFormat("errorStarlLevel: error={0}", error);
	        try
	        {
		        if (error == "112")
		        {
			        _uiManager.showWindow(typeof(ErrorPopupWindow)).setData(error);
		        }
		        else
		        {
			        _uiManager.showWindow(typeof(TMessageBoxWindow)).setData(_localization["CONNECTION_ERROR"], _localization["SERVER_ERROR"], _localization["REFRESH"]);
		        }
	        }
	        catch (Exception exception)
	        {
		        _log.logException(exception);
	        }
        }

        /// <summary>
        /// Applies the start cost and records it. On bonus levels the money price is charged if
        /// nonzero, otherwise the gold price. A nonzero energy price is also charged and replaces
        /// the recorded resource. On normal levels the user is updated from the server reply
        /// instead.
        /// </summary>
        private void showStartAnimations(object responseData = null)
        {
            LitJson.JsonData jsonData = (LitJson.JsonData)responseData;
            stat.StatisticsManagerBriviRio.BuyStat expendedResource;
            if (loc.isBonusLevel)
            {
                int moneyPrice = loc.location.xml.attrAsInt("money");
                if (moneyPrice != 0)
                {
                    _user.money -= moneyPrice;
                    expendedResource = new stat.StatisticsManagerBriviRio.BuyStat
                    {
                        currency = "soft", 
                        type = "money", 
                        amount = moneyPrice
                    };
                }
                else
                {
                    int goldPrice = this.loc.location.xml.attrAsInt("gold");
                    if (goldPrice != 0)
                    {
                        _user.gold -= goldPrice;
                        expendedResource = new stat.StatisticsManagerBriviRio.BuyStat
                        {
                            currency = "soft", 
                            type = "gold", 
                            amount = goldPrice
                        };
                    }
                    else
                    {
                        expendedResource = new stat.StatisticsManagerBriviRio.BuyStat();
                    }
                }
                int energyPrice = loc.location.xml.attrAsInt("energy");
                if (energyPrice != 0)
                {
                    _user.energy -= energyPrice;
                    expendedResource = new stat.StatisticsManagerBriviRio.BuyStat
                    {
                        currency = "life", 
                        type = "energy", 
                        amount = this.loc.location.xml.attrAsInt("energy")
                    };
                }
            }
            else
            {
                _user.update(jsonData);
                // When the nested "u"/"e" value in the reply is below 10, a noProducts analytics
                // event is sent.
                if ((int)jsonData["u"]["e"] < 10)
                {
                    GoogleAnalytics.sendGa("gameProcess", "noProducts", "", 0);
                }
                expendedResource = new stat.StatisticsManagerBriviRio.BuyStat
                {
                    currency = "life", 
                    type = "energy", 
                    amount = this.loc.location.xml.attrAsInt("energy")
                };
            }
            _statisticsManagerBriviRio.addLevelStartStatistics();
            _statisticsManagerBriviRio.addExpendedItem(expendedResource);
            // Bonus levels also log a purchase of one bonus_level paid with the recorded resource.
            if (loc.isBonusLevel)
            {
                _statisticsManagerBriviRio.addTagPlace = "lobby";
                stat.StatisticsManagerBriviRio.BuyStat item = new stat.StatisticsManagerBriviRio.BuyStat
                {
                    currency = "bonus", 
                    type = "bonus_level", 
                    amount = 1
                };
                _statisticsManagerBriviRio.addBuyingStatistics(expendedResource, new stat.StatisticsManagerBriviRio.BuyStat[]
                {
                    item
                }, false);
            }
            showAllEvents(null);
        }

        /// <summary>
        /// Item events show only for users at level 14 or above; start then runs when the window
        /// closes, otherwise right away.
        /// </summary>
        private void showAllEvents(object e = null)
        {
            if (_listItemsEvents != null && _listItemsEvents.Length != 0 && _user.level >= 14)
            {
                _uiManager.showWindow(typeof(BonusElementAnimationWindow), -1, delegate(Window sender, object res)
                {
                    start(res);
                }).setData(new object[] { _listItemsEvents });
                _listItemsEvents = null;
            }
            else
            {
                start(null);
                _listItemsEvents = null;
            }
        }

        /// <summary>
        /// Begins play: resets progress and gold, points guest completion at locationComplete, and
        /// picks the five-guest template when the level has more than four guests. It then shows
        /// the shuffled guest list, unpauses and starts the level timer if one exists.
        /// </summary>
        private void start(object e = null)
        {
            TKitchen.progress = new TKitchen.Progress
            {
                coins = 0,
                tips = 0,
                clients = 0,
                time = this._time.getTimer(),
                loserClients = 0,
                burnDishes = 0
            };
            gold = 0;
            TGuest.onComplete = locationComplete;
            TGuest.resetGuestsCounter();
            TGuest.mansXML = (locXML["mans"].attrAsInt("count") > 4 ? _gameXML["mans_5"].Clone() : _gameXML["mans"].Clone());
            TGuest.clearPlacesMask();
            TGuest.showGuestsList(KitchenView, shuffleXML(locXML["mans"]), pressItem, false, "TKitchen.start", _container);
            paused = false;
            if (TTimeCounter.win != null)
            {
                TTimeCounter.win.setLevelType(loc.doorType);
                TTimeCounter.win.start();
            }
        }
        
        /// <summary>
        /// The level timer running out pauses the kitchen and judges the result.
        /// </summary>
        public void OnLevelTimerEnd()
        {
            paused = true;
            locationComplete();
        }

        #region Level finished
        /// <summary>
        /// Judges and reports the level end. Once a win is recorded, later calls return at once; a
        /// loss can be judged again after a continuation.
        /// </summary>
        private void locationComplete()
        {
            if (_levelComplete)
                return;
            // The star goal depends on how often the location was won. Example: winCount 1 and
            // starGoalData[1] = 2 need goldForStar2. Any other goal value leaves the result false.
            switch (loc.location.starGoalData[loc.location.winCount])
            {
                case 1: _levelComplete = gold >= loc.location.goldForStar1; break;
                case 2: _levelComplete = gold >= loc.location.goldForStar2; break;
                case 3: _levelComplete = gold >= loc.location.goldForStar3; break;
            }
            _user.WinLastLevel = _levelComplete;
            // A continuation with more time is offered only for a loss with no added time, when
            // there are guests and the location was won before; a loss without both gets the other
            // continuation window. All remaining cases report to the server.
            bool mansCountNotEmpty = mansCount > 0 && loc.location.winCount > 0;
            if (!_levelComplete && addTime <= 0 && mansCountNotEmpty)
            {
                _uiManager.showWindow(typeof(TContinuationWindow)).setData(true);
            }
            else if (!_levelComplete && !mansCountNotEmpty)
            {
                _uiManager.showWindow(typeof(TContinuationWindow)).setData(false);
            }
            else
            {
                progress.levelWin = _levelComplete;
                progress.levelId = loc.id;
                progress.mapId = loc.map.id;
                
                // Gold status can be earned only on the first attempt: a first-try win with
                // three-star gold.
                if ((loc.location.attempts == 0) && !(loc.location.isGold))
                    loc.location.isGold = _levelComplete && loc.location.winCount == 0 && gold >= loc.location.goldForStar3;
                loc.location.attempts++;

                if (_levelComplete) loc.location.winCount++;

                // Sends gold, result, progress, reward JSON, tournament and lottery counters, win
                // count, money and star rewards, attempts and gold status; a successful save goes
                // to onSaveDataAndCheckAnimation.
                _serverFacade.levelComplete(
                    onSaveDataAndCheckAnimation, errorStarlLevel,
                    loc.id.ToString(), gold,
                    _levelComplete, _user.updateTask(progress),
                    loc.isBonusLevel, externalLib.Json.ToJson(addLevelReward(), false, false),
                    tournamentKitchenCounter, lotteryFish,
                    loc.location.winCount, calculateLevelRewardByGoldAmount(gold),
                    calculateStarRewardByGoldAmount(gold), loc.map.id,
                    loc.location.attempts, loc.location.isGold);

                if (TTournamentLobby.active)
                    _user.tournamentGameCounter += tournamentKitchenCounter;
            }
        }

        /// <summary>
        /// Booster quests and longDay count only on a win, serving quests always count, and streak
        /// quests are sent with NeedReset, which a loss sets and which, once true, stays true for
        /// this run.
        /// </summary>
        private void CheckIngameQuests(bool isLevelComplete)
        {
            foreach (var questValue in IngameQuestUpdateDatas)
            {
                switch (questValue.Key)
                {
                    case QuestName.boosterAddSeconds:
                    case QuestName.boosterFastDish:
                    case QuestName.boosterAddClients:
                    case QuestName.boosterPatience:
                    case QuestName.boosterTips:
                    case QuestName.boosterHearts :
                    case QuestName.longDay:
                    {
                        if (isLevelComplete)
                            _questsManager.UpdateQuest(questValue.Value);
                        break;
                    }
                    case QuestName.serveClients:
                    case QuestName.dish:
                    case QuestName.drink:
                        _questsManager.UpdateQuest(questValue.Value);
                        break;
                    case QuestName.antiBurn:
                    case QuestName.noTrash:
                    case QuestName.noClientsLose:
                    case QuestName.winStreak:
                        if (!questValue.Value.NeedReset)
                        {
                            questValue.Value.NeedReset = !isLevelComplete;
                        }
                        _questsManager.UpdateQuest(questValue.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Money for the highest star tier reached, counting only stars not yet received. Example:
        /// gold above goldForStar2 but below goldForStar3 pays for unreceived stars 1 and 2.
        /// </summary>
        private int calculateLevelRewardByGoldAmount(int goldAmount)
        {
            if (goldAmount >= loc.location.goldForStar3) return checkMoneyRewardByStarAmount(3);
            if (goldAmount >= loc.location.goldForStar2) return checkMoneyRewardByStarAmount(2);
            if (goldAmount >= loc.location.goldForStar1) return checkMoneyRewardByStarAmount(1);
            return 0;
        }

        /// <summary>
        /// Star tier 0 to 3 reached by this gold amount.
        /// </summary>
        private int calculateStarRewardByGoldAmount(int goldAmount)
        {
            if (goldAmount >= loc.location.goldForStar3) return 3;
            if (goldAmount >= loc.location.goldForStar2) return 2;
            if (goldAmount >= loc.location.goldForStar1) return 1;
            return 0;
        }

        /// <summary>
        /// Sums the money of each star from 1 to starAmount that the location has not received yet.
        /// Example: 3 stars with star 1 received gives money(2) + money(3).
        /// </summary>
        private int checkMoneyRewardByStarAmount(int starAmount)
        {
            var reward = 0;
            for (var i = 1; i <= starAmount; i++)
            {
                if (!loc.isStarReceived(i))
                {
                    reward = reward + loc.location.getMoneyAmountByStar(i);
                }
            }
            return reward;
        }
        
        private int checkStarRewardByStarAmount(int starAmount)
        {
            var reward = 0;
            for (var i = 1; i <= starAmount; i++)
            {
                if (!loc.isStarReceived(i))
                {
                    reward = reward + i;
                }
            }
            return reward;
        }

        /// <summary>
        /// Reports a lost level with gold floored at 0 and zero money and star rewards, after
        /// counting the attempt.
        /// </summary>
        public void locationFailed()
        {
            loc.location.attempts++;
            _serverFacade.levelComplete(
                errorLevelData, errorStarlLevel,
                loc.id.ToString(), gold < 0? 0 : gold,
                false, _user.updateTask(progress),
                loc.isBonusLevel, externalLib.Json.ToJson(addLevelReward(), false, false),
                tournamentKitchenCounter, lotteryFish,
                loc.location.winCount, 0, 0, loc.map.id,
                loc.location.attempts, loc.location.isGold);
            if (TTournamentLobby.active)
                _user.tournamentGameCounter += tournamentKitchenCounter;
        }

        private void errorLevelData(object serverObj = null)
        {
        }

        /// <summary>
        /// Keeps the server reply for onMapEndData; a win first shows the level complete popup and
        /// continues when it closes.
        /// </summary>
        public void onSaveDataAndCheckAnimation(object data)
        {
            _locCompleteServerObject = (LitJson.JsonData)data;
            if (!_levelComplete)
                this.onMapEndData();
            else
                _uiManager.showWindow(typeof (LevelCompletePopup),callback: ((w, o) => onMapEndData()));
        }

        /// <summary>
        /// Forces a win by setting gold to the chosen tier's threshold (any value other than 1 or 2
        /// means three stars) and meeting the essential dish goal.
        /// </summary>
        public void CheatLevelWin(int stars = 3)
        {
            if (stars == 1)
                gold = loc.location.goldForStar1;
            else if (stars == 2)
                gold = loc.location.goldForStar2;
            else
                gold = loc.location.goldForStar3;
            
            if (progress != null)
                progress.coins = gold;
            if (essentialDishId > 0)
                essentialDishCount = essentialDishNeed;
            locationComplete();
        }
        
        public void CheatLevelLose()
        {
            gold = 0;
            locationComplete();
        }

        /// <summary>
        /// Applies the saved result. With gold the level record is updated and the tier money is
        /// added, and the user is updated from the server reply. Quests for money, completion or
        /// replay, and stars are updated before the view gets the win or lose result. Stars come
        /// from the reply's "s" field, or 0 when it is missing.
        /// </summary>
        public void onMapEndData()
        {
            int stars = _locCompleteServerObject != null && _locCompleteServerObject.hasOwnProperty("s") ? (int) _locCompleteServerObject["s"] : 0;
            if (gold != 0)
            {
                if (loc.isBonusLevel)
                {
                    _user.updateBonusLevel(loc.location, gold, stars);
                }
                else
                {
                    _user.updateLevel(loc.location, gold, stars, loc.location.winCount, loc.location.attempts, loc.location.isGold);
                }
                _user.gold = _user.gold + calculateLevelRewardByGoldAmount(gold);
            }
            _user.update(_locCompleteServerObject);
            // The money reward is computed from progress.coins, which may differ from gold.
            var goldReward = calculateLevelRewardByGoldAmount(progress.coins);
            _questsManager.UpdateQuest(new QuestUpdateData
            {
                QuestName = QuestName.superbacks,
                QuestCount = goldReward
            });
            if (_levelComplete)
            {
                // A win count above 1 means this was a replay; otherwise the first win also sends
                // a level-up event.
                if (loc.location.winCount > 1)
                {
                    _questsManager.UpdateQuest(new QuestUpdateData
                    {
                        QuestName = QuestName.replayLevels,
                        QuestCount = 1
                    });
                }
                else
                {
                    DevToDev.Analytics.LevelUp(Game.instance.user.maxOpenLevelId + 1);

                    _questsManager.UpdateQuest(new QuestUpdateData
                    {
                        QuestName = QuestName.completeLevels,
                        QuestCount = 1
                    });
                }
                _questsManager.UpdateQuest(new QuestUpdateData
                {
                    QuestName = QuestName.stars,
                    QuestCount = stars
                });

                KitchenView.kitchenFinished(new KitchenResult
                {
                    type = "RESULT_WIN",
                    map = map,
                    loc = loc,
                    stars = stars,
                    firstTime = _firstTime,
                    checkEssentialDish = (essentialDishCount >= essentialDishNeed),
                    oldStarsCount = _oldCountGold,
                    gold = progress.coins,
                    moneyCount = goldReward
                });
            }
            else
            {
                KitchenView.kitchenFinished(new KitchenResult
                {
                    type = "RESULT_LOSE",
                    map = map,
                    loc = loc,
                    stars = stars,
                    firstTime = _firstTime,
                    checkEssentialDish = (essentialDishCount >= essentialDishNeed),
                    oldStarsCount = _oldCountGold,
                    gold = progress.coins,
                    moneyCount = goldReward,
                    tournamentCount = tournamentKitchenCounter,
                    starsNeed = loc.StarsToWin()
                });
            }
            CheckIngameQuests(_levelComplete);
        }

        /// <summary>
        /// Stars the server should grant: all earned stars when the location had none, otherwise
        /// only the gain. Example: 1 star before and 3 now give STARS 2. The money entry is the
        /// full star count, 3 here.
        /// </summary>
        Dictionary<string, int> addLevelReward()
        {
            var awards = new Dictionary<string, int>();
            int stars = loc.location.getStarsByGold(gold);
            if (_oldCountGold == 0)
            {
                awards[ItemIds.STARS] = stars;
            }
            else if (stars - _oldCountGold > 0)
            {
                awards[ItemIds.STARS] = stars - _oldCountGold;
            }
            awards["money"] = stars;
            return awards;
        }

        #endregion

        public void startMenCounterAnimation()
        {
        }

        /// <summary>
        /// Routes a press: devices go to ClickOnDevice, other items cook on their view's device,
        /// guests show their recipes; a null argument does nothing.
        /// </summary>
        private void pressItem(object e = null)
        {
            if (e == null)
            {
                return;
            }
            
            TInteractiveObject item = (TInteractiveObject)e;
            if (item is TItem tItem)
            {
                if (tItem.itemXML.IsDevice)
                {
                    ClickOnDevice(tItem.itemId);
                }
                else
                {
                    ClickOnIngridient(tItem.itemId, (tItem.View as ItemView).CookDeviceId, tItem.View.Priority);
                }
            }
            else if (item is TGuest)
            {
                TGuest guest = (TGuest)item;
                guest.showNeedResipies();
            }
        }

        /// <summary>
        /// Counts the burn, and on burn-type locations a single burn pauses the kitchen and game
        /// and opens the lose window with the continue price.
        /// </summary>
        public void dishBurned()
        {
            if (progress != null)
            {
                progress.burnDishes++;
            }
            if (loc.location.LocationType == Models.LocationType.burn)
            {
                Game.instance.paused = (paused = true);
                this.setPause();
                _uiManager.showWindow(typeof(LocationLoseWindow)).setData(loc.location.LocationType, _gameXML["locations"].attrAsInt("continuePrice"));
            }
        }

        public void playTrashAnimation()
        {
            bool animRunning = _trashCanAnimator.GetCurrentAnimatorStateInfo(0).IsTag("animRunning");
            // Any trash move breaks the noTrash streak for this run.
            IngameQuestUpdateDatas[QuestName.noTrash].NeedReset = true;
            // The trigger fires only when no animation tagged animRunning is playing, so quick
            // repeats do not restart it.
            if (_trashCanAnimator != null && !animRunning)
            {
                _tSounds.PlaySound(SoundConstants.MOVE_TO_TRASH);
                _trashCanAnimator.enabled = true;
                _trashCanAnimator.SetTrigger("MoveToTrash");
            }
            // Trash-type locations are lost on any trashed dish, with the same pause and lose
            // window as burns.
            if (loc.location.LocationType == Models.LocationType.trash)
            {
                Game.instance.paused = (paused = true);
                this.setPause();
                _uiManager.showWindow(typeof(LocationLoseWindow)).setData(loc.location.LocationType, _gameXML["locations"].attrAsInt("continuePrice"));
            }
        }

        /// <summary>
        /// On clientLeave locations a leaving guest ends the level with the lose window.
        /// </summary>
        public void ClientLeave()
        {
            if (loc.location.LocationType == Models.LocationType.clientLeave)
            {
                Game.instance.paused = (paused = true);
                this.setPause();
                _uiManager.showWindow(typeof(LocationLoseWindow)).setData(loc.location.LocationType, _gameXML["locations"].attrAsInt("continuePrice"));
            }
        }

        /// <summary>
        /// Reads the "alien" interval from the difficulty entry whose id equals the win count.
        /// Monsters go at each multiple up to mansCount. Example: 10 guests and interval 3 give
        /// positions 3, 6 and 9. An interval of 0 adds none.
        /// </summary>
        private void updateClientsList()
        {
            int alien = locXML["difficulty"].getChildrenAsList().Find((x) => x.attrAsInt("id")== loc.location.winCount).attrAsInt("alien");
            if (alien == 0)
            {
                return;
            }
            int monstersCount = mansCount / alien;
            int monsterPosition = 0;
            for (int i = 0; i < monstersCount; i++)
            {
                monsterPosition += alien;
                monsterAt.Add(monsterPosition);
            }
        }

        /// <summary>
        /// Applies each chosen booster that has an in-level effect, reading its time, amount or
        /// cookingFactor attribute; other ids are left to other code.
        /// </summary>
        private void initBoosters()
        {
            if (listBonuses == null)
            {
                return;
            }
            for (int i = 0; i < listBonuses.Length; i++)
            {
				int id = listBonuses[i].attrAsInt("id");
				switch (id)
				{
				case ItemIds.EXTRA_TIME:
					{
						int time = listBonuses[i].attrAsInt("time");
						UseExtraTimeBooster(time);
					}
					break;
				case ItemIds.EXTRA_CLIENTS:
					{
						int amount = listBonuses[i].attrAsInt("amount");
						UseExtraClientsBooster(amount);
					}
					break;
				case ItemIds.FAST_FOOD:
					{
						float factor = listBonuses[i].attrAsFloat("cookingFactor");
						UseFastFoodBooster(factor);
					}
					break;
				case ItemIds.PATIENT_GUESTS:
					{
						UsePatientGuestBooster();
					}
					break;
				}
            }
        }

        /// <summary>
        /// Sends the item selection event only when boosters were chosen, with the one-based level
        /// number.
        /// </summary>
        private void devtodevAnalyticsSend()
        {
            var item_id = new List<string>();
            if (listBonuses != null)
            {
                for (int i = 0; i < listBonuses.Length; i++)
                {
                    var node = listBonuses[i];
                    item_id.Add(node.attrAsString("id"));
	            }
            }
            if (item_id.Count > 0)
            {
                var param = new DevToDev.CustomEventParams();
                param.AddParam("Item_id", string.Join(",", item_id.ToArray()));
                param.AddParam("Level_number", loc.id + 1);
                DevToDevController.instance.customEvent("Item_select",param);
            }
        }

        /// <summary>
        /// Enables patient mode before any guest exists when the patient booster is among the
        /// chosen ones.
        /// </summary>
        private void initPatientGuestsMode()
		{
			for (var i = 0; i < listBonuses.Length; i++)
			{
				switch (listBonuses[i].attrAsInt("id"))
				{
					case ItemIds.PATIENT_GUESTS: patientGuestsMode = true; break;
					default: break;
				}
			}
 		}

        /// <summary>
        /// Raises OnChanged only on a real change, but reapplies setPause on every set so all parts
        /// stay in step.
        /// </summary>
        public bool paused
        {
            get
            {
                return _paused;
            }
            set
            {
                if (_paused != value)
                {
                    bool oldValue = _paused;
                    _paused = value;
                    WindowModelHelper.safeCall(this.OnChanged, field_paused, oldValue, _paused);
                }
                this.setPause();
            }
        }

        /// <summary>
        /// Sets the animation scaler of every device slot view so cooking animations stop or run
        /// with the pause.
        /// </summary>
        private void pauseKitchenItems(bool isPaused)
        {
            if (_itemsList == null)
            {
                return;
            }
            for (int i = 0; i < _itemsList.Count; i++)
            {
                TItem item = _itemsList[i];
                if (item is TItemDevice)
                {
                    TItemDevice itemDevice = (TItemDevice)item;
                    if (itemDevice.slots != null)
                    {
                        for (int j = 0; j < itemDevice.slots.Count; j++)
                        {
                            itemDevice.slots[j].slotView.SetAnimationScalerState(isPaused);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the current pause state to guests, booster timers, device animations and the
        /// magician timer.
        /// </summary>
        private void setPause()
        {
            TGuest.allGuestsPause(_paused);
            pausePanelHandler(_paused);
            pauseKitchenItems(_paused);
            if (_paused)
            {
                if (timer != null)
                    timer.stop();
            }
            else
            {
                if (timer != null)
                    timer.start();
            }
        }

        /// <summary>
        /// Unless shuffle is "false", rebuilds the node in place: "man" children in random order,
        /// then monsters and unknowns in their original order. A first man with pic -1 stays first.
        /// Children of other types are not added back.
        /// </summary>
        public XmlNode shuffleXML(XmlNode xml)
        {
            if (locXML["mans"].attrAsString("shuffle") == "false")
            {
                return xml;
            }
            List<XmlNode> list = xml.getChildrenOfType("man");
            List<XmlNode> monsters = xml.getChildrenOfType("monster");
            List<XmlNode> unknowns = xml.getChildrenOfType("unknown");
			while(xml.ChildNodes.Count> 0)
			{
				xml.RemoveChild(xml.ChildNodes[0]);
			} 
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                int index;
				if (i == 0 && list[0].attrAsInt("pic") == -1)
                {
                    index = 0;
                }
                else
                {
                    // Each pick removes the chosen node, so every man is placed exactly once.
                    index = _random.Range(0, list.Count);
                }
                xml.AppendChild(list[index]);
                list.RemoveAt(index);
            }
            for (int j = 0; j < monsters.Count; j++)
            {
                xml.AppendChild(monsters[j]);
            }
            for (int k = 0; k < unknowns.Count; k++)
            {
                xml.AppendChild(unknowns[k]);
            }
            return xml;
        }

        /// <summary>
        /// Restarts the level timer at 30 with nothing left, uses one extra-time item on the server
        /// and locally, and tracks the booster quest.
        /// </summary>
        public void addTimeHandler()
        {
            TTimeCounter.win.timeLeft = 0;
            TTimeCounter.win.time = 30;
            TTimeCounter.win.finished = false;
            TTimeCounter.win.start();
            new Server.SItem().useItem(ItemIds.EXTRA_TIME);
            app.Game.instance.user.items.find(ItemIds.EXTRA_TIME).count--;
            if (!IngameQuestUpdateDatas.ContainsKey(QuestName.boosterAddSeconds))
            {
                IngameQuestUpdateDatas.Add(
                    QuestName.boosterAddSeconds, new Models.QuestUpdateData
                    {
                        QuestName = QuestName.boosterAddSeconds,
                        QuestCount = 1
                    }
                );
            }
            // With exactly three guests set, a second guest list is shown as well.
            if (mansCount == 3)
            {
                TGuest.showGuestsList(KitchenView, locXML["mans"], pressItem, true, "TKitchen.additoonalClients second", _container,  true);
            }
        }

        /// <summary>
        /// Works on a copy and replaces the array, adding or removing the node at most once.
        /// </summary>
        private void UpdateBonusesList(XmlNode bonusXml, bool add = true)
        {
            List<XmlNode> boosterList = listBonuses.ToList();
            if (add)
            {
                if (!boosterList.Contains(bonusXml))
                    boosterList.Add(bonusXml);
            }
            else
            {
                if (boosterList.Contains(bonusXml))
                    boosterList.Remove(bonusXml);
            }
            listBonuses = boosterList.ToArray();
        }

        /// <summary>
        /// Adds time to the level timer, consumes one item and tracks the quest; the kitchen is
        /// unpaused unless the pause window is open.
        /// </summary>
        public void UseExtraTimeBooster(int time)
        {
            XmlNode xmlNode = _gameXML.getBoosterItem(ItemIds.EXTRA_TIME);
            MItem mItem = app.Game.instance.user.items.find(xmlNode.attrAsInt("id"));
            UpdateBonusesList(mItem.boosterXml);
            if (_uiManager.findWindow(typeof(PauseWindow)) == null)
            {
                paused = false;
            }
            if (!IngameQuestUpdateDatas.ContainsKey(QuestName.boosterAddSeconds))
            {
                IngameQuestUpdateDatas.Add(
                    QuestName.boosterAddSeconds, new Models.QuestUpdateData
                    {
                        QuestName = QuestName.boosterAddSeconds,
                        QuestCount = 1
                    }
                );
            }
            TTimeCounter.win.time += time;
            mItem.count--;
        }

        /// <summary>
        /// Adds the clients to both guest counts and remembers them in addClients; one item is
        /// consumed.
        /// </summary>
        public void UseExtraClientsBooster(int clients)
        {
            XmlNode xmlNode = _gameXML.getBoosterItem(ItemIds.EXTRA_CLIENTS);
            MItem mItem = app.Game.instance.user.items.find(xmlNode.attrAsInt("id"));
            UpdateBonusesList(mItem.boosterXml);
            this.xmlClientCount += clients;
            this.mansCount += clients;
            addClients = clients;
            if (!IngameQuestUpdateDatas.ContainsKey(QuestName.boosterAddClients))
            {
                IngameQuestUpdateDatas.Add(
                    QuestName.boosterAddClients, new Models.QuestUpdateData
                    {
                        QuestName = QuestName.boosterAddClients,
                        QuestCount = 1
                    }
                );
            }
            mItem.count--;
        }

        /// <summary>
        /// Sets the cooking speed factor for the session and consumes one item.
        /// </summary>
        public void UseFastFoodBooster(float factor)
        {
            XmlNode xmlNode = _gameXML.getBoosterItem(ItemIds.FAST_FOOD);
            MItem mItem = app.Game.instance.user.items.find(xmlNode.attrAsInt("id"));
            UpdateBonusesList(mItem.boosterXml);
            if (!IngameQuestUpdateDatas.ContainsKey(QuestName.boosterFastDish))
            {
                IngameQuestUpdateDatas.Add(
                    QuestName.boosterFastDish, new Models.QuestUpdateData
                    {
                        QuestName = QuestName.boosterFastDish,
                        QuestCount = 1
                    }
                );
            }
            cookingFactor = factor;
            mItem.count--;
        }

        /// <summary>
        /// Turns on patient mode and updates guests already seated, so the booster works mid-level
        /// too.
        /// </summary>
        public void UsePatientGuestBooster()
        {
            XmlNode xmlNode = _gameXML.getBoosterItem(ItemIds.PATIENT_GUESTS);
            MItem mItem = app.Game.instance.user.items.find(xmlNode.attrAsInt("id"));
            UpdateBonusesList(mItem.boosterXml);
            patientGuestsMode = true;
            if (TGuest.placesMask != null)
            {
                for (int i = 0; i < TGuest.placesMask.Length; i++)
                {
                    TGuest guest = TGuest.placesMask[i];
                    if (guest != null)
                    {
                        guest.SetPatientsClientStatus();
                    }
                } 
            }
            if (!IngameQuestUpdateDatas.ContainsKey(QuestName.boosterPatience))
            {
                IngameQuestUpdateDatas.Add(
                    QuestName.boosterPatience, new Models.QuestUpdateData
                    {
                        QuestName = QuestName.boosterPatience,
                        QuestCount = 1
                    }
                );
            }
            mItem.count--;
        }

        /// <summary>
        /// Turns on extra tips for the "time" attribute's count of 1000-unit ticks; on completion
        /// the flag clears and the booster leaves the active list.
        /// </summary>
        public void UseExtraTipsBooster()
        {
            XmlNode xmlNode = _gameXML.getBoosterItem(ItemIds.EXTRA_TIPS);
            var mItem = app.Game.instance.user.items.find(xmlNode.attrAsInt("id"));
            UpdateBonusesList(mItem.boosterXml);
            _tipsTimer = _timersManager.createTimer(1000, xmlNode.attrAsInt("time"));
            _tipsTimer.onTimerComplete += delegate(Engine.Time.TimerEvent evt)
            {
                extraTips = false;
                _tipsTimer = null;
                UpdateBonusesList(mItem.boosterXml, false);
            };
            _tipsTimer.start();
            extraTips = true;
            if (!IngameQuestUpdateDatas.ContainsKey(QuestName.boosterTips))
            {
                IngameQuestUpdateDatas.Add(
                    QuestName.boosterTips, new Models.QuestUpdateData
                    {
                        QuestName = QuestName.boosterTips,
                        QuestCount = 1
                    }
                );
            }
            mItem.count--;
        }

        /// <summary>
        /// Consumes an extra-clients item, raises the client count by 3 and sets mansCount to 3
        /// with no monsters. With no loss allowance the guests show at once; otherwise the
        /// allowance grows by 3 and guests show only if fewer than the old allowance were lost.
        /// </summary>
        public void additionalClients()
        {
            new Server.SItem().useItem(ItemIds.EXTRA_CLIENTS);
            app.Game.instance.user.items.find(ItemIds.EXTRA_CLIENTS).count--;
            xmlClientCount += 3;
            mansCount = 3;
            monsterAt = new List<int>();
            if (!IngameQuestUpdateDatas.ContainsKey(QuestName.boosterAddClients))
            {
                IngameQuestUpdateDatas.Add(
                    QuestName.boosterAddClients, new Models.QuestUpdateData
                    {
                        QuestName = QuestName.boosterAddClients,
                        QuestCount = 1
                    }
                );
            }
            if (possibleToLose <= 0)
            {
                TGuest.showGuestsList(KitchenView, locXML["mans"], pressItem, true, "TKitchen.additoonalClients first", _container, true);
                return;
            }
            bool anyClientsLost = visitorsLost < possibleToLose;
            possibleToLose += 3;
            if (anyClientsLost)
            {
               TGuest.showGuestsList(KitchenView, locXML["mans"], pressItem, true, "TKitchen.additoonalClients second", _container,  true);
            }
        }

        /// <summary>
        /// Starts the hearts blast once; repeat calls while it runs do nothing. Every active guest
        /// except the trigger loves the player. The timer ticks 1000 times at interval 25, so
        /// heartsProgress falls from 1; after 250 ticks it is 0.75. Completion resets the mode.
        /// </summary>
        public void hpMax(TGuest hpGuest = null)
        {
            if (lovedYou)
            {
                return;
            }
            _tSounds.PlaySound(SoundConstants.BOOSTER_HEART_BLUST, 0L, true, 1f);
            lovedYou = true;
            _loveModeActivationCounter++;
            for (int i = 0; i < TGuest.placesMask.Length; i++)
            {
                TGuest guest = TGuest.placesMask[i];
                if (guest != null && guest != hpGuest && guest.activeClient)
                {
                    guest.loveYou();
                }
            }
            _heartsProgress = 1f;
            var updateInterval = 25;
            var totalCount = LOVE_MODE_DURATION / updateInterval;
            _heartsTimer = _timersManager.createTimer(updateInterval, totalCount);
            _heartsTimer.onTimer += delegate(Engine.Time.TimerEvent evt)
            {
                _heartsProgress = (1f - _heartsTimer.currentCount / (float)totalCount);
            };
            _heartsTimer.onTimerComplete += delegate(Engine.Time.TimerEvent evt)
            {
                hpMaxReset();
                _heartsTimer = null;
            };
            _heartsTimer.start();
            _log.log("Run HeartBlast mode!");
        }

        /// <summary>
        /// Ends love mode and clears the hearts count. Guests already in a recipe state reset their
        /// loved look; the rest show recipes again.
        /// </summary>
        public void hpMaxReset()
        {
            lovedYou = false;
            hpCount = 0;
            int placesCount = (TGuest.placesMask != null) ? TGuest.placesMask.Length : 0;
            for (int i = 0; i < placesCount; i++)
            {
                TGuest guest = TGuest.placesMask[i];
                if (guest != null && guest.activeClient)
                {
                    if (guest.getRecipeState > 0)
                    {
                        guest.resetLovedMode();
                    }
                    else
                    {
                        guest.showRecepies(Engine.Time.TimerEvent.TIMER);
                    }
                }
            }
        }

        /// <summary>
        /// Gives every seated guest 5 magician hearts and then resets their magician hearts.
        /// </summary>
        public void SetMaxHP()
        {
            for (int i = 0; i < TGuest.placesMask.Length; i++)
            {
                TGuest guest = TGuest.placesMask[i];
                if (guest != null)
                {
                    guest.magicianHeartsRecovery(5);
                    guest.resetMagicianHearts();
                }
            }
        }

        public float heartsProgress
        {
            get { return _heartsProgress; }
        }

        /// <summary>
        /// True only while the hearts blast timer exists; the completion handler nulls it.
        /// </summary>
        public bool isHeartsBlastActive
        {
            get { return _heartsTimer != null; }
        }

        /// <summary>
        /// Magician hearts by input: below 2 gives -1, 2 or 3 keep their value, above 3 gives 0.
        /// Example: 1 gives -1, 3 gives 3, 5 gives 0. The mode ends after two ticks of 1000.
        /// </summary>
        public void hpMaxMagician(int magicianHp, TGuest hpGuest = null)
        {
            if (lovedYou)
            {
                return;
            }
            lovedYou = true;
            int magicianHearts = -1;
            magicianHearts = ((magicianHp >= 2) ? magicianHp : magicianHearts);
            magicianHearts = ((magicianHp > 3) ? 0 : magicianHearts);
            for (int i = 0; i < TGuest.placesMask.Length; i++)
            {
                TGuest guest = TGuest.placesMask[i];
                if (guest != null && guest != hpGuest && guest.activeClient)
                {
                    guest.magicianHeartsRecovery(magicianHearts);
                }
            }

            timer = _timersManager.createTimer(1000, 2);
            timer.onTimerComplete += hpMaxMagicianReset;
            timer.start();
        }

        /// <summary>
        /// Ends the magician mode: guests in a recipe state reset magician hearts, the others show
        /// recipes again.
        /// </summary>
        private void hpMaxMagicianReset(Engine.Time.TimerEvent evt)
        {
            timer = null;
            lovedYou = false;
            for (int i = 0; i < TGuest.placesMask.Length; i++)
            {
                TGuest guest = TGuest.placesMask[i];
                if (guest != null && guest.activeClient)
                {
                    if (guest.getRecipeState > 0)
                    {
                        guest.resetMagicianHearts();
                    }
                    else
                    {
                        guest.showRecepies(Engine.Time.TimerEvent.TIMER);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an uninitialized device; the caller must call init on it.
        /// </summary>
        private TItemDevice newTItemDevice()
        {
	        return _container.Resolve<TItemDevice>();
        }

        /// <summary>
        /// Resolves a plain item and initializes it with id, view and press handler.
        /// </summary>
        private TItem newTItem(int id, MainGameView clip = null, Action<object> onPress = null)
        {
	        var item = _container.Resolve<TItem>();
	        item.init(id, clip, onPress);
	        return item;
        }

        /// <summary>
        /// Per-run counters reset by start and sent with the level result through _user.updateTask.
        /// </summary>
        public class Progress
        {
            public int coins;
            public int tips;
            public int clients;
            public int time;
            public int loserClients;
            public int burnDishes;
            public bool levelWin;
            public int levelId;
            public int mapId;
        }
    }
}
