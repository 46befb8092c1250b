/*
 * Drives one kitchen customer from spawn to exit. init claims a free seat in the shared
 * placesMask, builds the guest view offscreen and arms an arrival timer. show slides the guest in,
 * showRecepies reveals the order, and showHPTime then removes hearts on that same Timer until the
 * guest is served or leaves. giveDish and serveGuest pay tips out through a TReward, hideMan walks
 * the guest away, and free releases the seat and calls showGuestsList to spawn the next guests.
 * Static state (placesMask, gloomMode, _pause, counters) is shared by every guest, so pause, gloom
 * and monster abductions reach across the whole row, and each timer phase detaches the previous
 * handler with stop before attaching its own.
 */
using Engine.Time;
using kitchenLib.uiLib;
using rewardLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Zenject;

namespace kitchenLib
{
    /// <summary>
    /// Instances are resolved from the container, one per guest, by showGuestsList and must go
    /// through init before use; the view, seat and timer exist only after init.
    /// </summary>
    public class TGuest : itemsLib.TInteractiveObject
    {
        /// <summary>
        /// Kept after construction to resolve further TGuest, TItem, TReward and TRewardChest
        /// objects, not only for the lookups in the constructor.
        /// </summary>
        private readonly DiContainer _container;

        private readonly app.ILibrary _library;

        private readonly ITimersManager _timersManager;

        private readonly utils.TSounds _tSounds;

        private readonly Engine.ILog _log;

        private readonly Engine.IUIManager _uiManager;

        private readonly Engine.IRandom _random;

        private readonly utils.mwUtils _mwutils;

        private readonly Engine.ICoroutineHost _coroutineHost;

        private readonly tutorialLib.Tutorial _tutorial;

        private readonly Xmls.DishesXmlWrapper _dishesXml;

        private readonly Models.IMUser _user;

        private readonly Xmls.ItemsXmlWrapper _itemsXml;

        /// <summary>
        /// Set by init; the kitchen layer that the guest container and the seat re-ordering in init
        /// attach to.
        /// </summary>
        private Kitchen.MainGameView _kitchenView;

        public const int MAX_HP = 5;
        public const int HAPPY_GUEST = 6;
        public const int TUXEDO_TIPS_MULTIPLIER = 5;
        public const int JAPANESE_TIPS_MULTIPLIER = 10;
        public const int CHIEF_TIPS_MULTIPLIER = 3;
        public const int UNKNOWN_TIPS_MULTIPLIER = 5;
        public const float LOVE_AND_SPECIAL_MULTIPLIER = 1.5f;

        /// <summary>
        /// Invoked by showGuestsList whenever no guests remain in TKitchen.guestsNow and
        /// TKitchen.progress is set.
        /// </summary>
        public static Action onComplete;
        /// <summary>
        /// Seat table shared by all guests. The index is the seat number used in the mansXML
        /// placeNX/placeNY attributes; init hands out slots 1 to 9 and free clears them, and slot 0
        /// is never assigned here.
        /// </summary>
        public static TGuest[] placesMask;
        /// <summary>
        /// Created by serveGuest once the order is complete; free releases it unless it is called
        /// with the boolean true.
        /// </summary>
        public TReward reward;
        public TRewardChest rewardChest;
        /// <summary>
        /// Seat layout built once by the first init and then shared; clearing it is the only way to
        /// pick a new layout.
        /// </summary>
        public static XmlNode mansXML;
        /// <summary>
        /// Static, so a pause by any guest freezes every guest's simpleTween coroutine, not only
        /// its own.
        /// </summary>
        private static bool _pause;
        /// <summary>
        /// While set, pause(false) leaves the timer alone; SetClientStatus(false) clears it and
        /// forces arrival.
        /// </summary>
        public bool PausedByTutorial;
        /// <summary>
        /// Coroutine for horizontal movement (arrive, leave, shrink); free stops only this one.
        /// </summary>
        private Coroutine tween;
        /// <summary>
        /// Coroutine for the vertical bob sampled from YposCurve while walking.
        /// </summary>
        private Coroutine posTween;
        private Sprite itemRecepies;
        /// <summary>
        /// Number of hearts already lost, counting from 0; the heart clip shows frame 5 - hpTime,
        /// and once it passes 5 the guest is lost.
        /// </summary>
        private int hpTime;
        private XmlNode _xml;
        private List<XmlNode> _xmlClientSound;
        /// <summary>
        /// Single timer reused for every phase: arrival (show), recipe reveal (showRecepies), heart
        /// ticks (showHPTime) and the abduction exit.
        /// </summary>
        private Timer timer;
        private Timer _alienTimer;
        private Timer unknownRecipeTimer;
        private ClientProgress needResipies;
        private ClientWords clientWords;
        private bool showBingo;
        /// <summary>
        /// Seat index in placesMask, or -1 when no seat was free.
        /// </summary>
        private int place;
        private RectTransform _clientContainer;
        private GuestView _clientClip;
        /// <summary>
        /// When true, showHPTime returns after stopping the timer, which freezes the heart
        /// countdown.
        /// </summary>
        private bool _lovedMode;
        private SpecialGuestInfo _specialGuest;
        /// <summary>
        /// Picks the side: above 0.5 the guest enters from x = +1500 and leaves toward -1500,
        /// otherwise the reverse.
        /// </summary>
        private float randPos;
        private Canvas _canvas;
        /// <summary>
        /// Running total of payments for the dishes served before the last one in a multi-dish
        /// order.
        /// </summary>
        private int _payment;
        /// <summary>
        /// Static guest counter; each init increments it and copies it into _id, so ids start at 1
        /// after resetGuestsCounter.
        /// </summary>
        private static int _count;
        private int _id;
        /// <summary>
        /// Set by free when the location's first man has pic -1; showGuestsList then replaces index
        /// 0 with the next man.
        /// </summary>
        public static bool withoutOldJapanese;
        /// <summary>
        /// Static gloom state, raised and lowered only by pic -1 guests through checkGloomMode.
        /// </summary>
        public static bool gloomMode;
        /// <summary>
        /// Static, so only the first unknown guest with unknownShowFirst gets the delayed switch to
        /// the unknown icon.
        /// </summary>
        public static bool showUnknownRecipe;
        /// <summary>
        /// Seconds taken off the per-heart timeout while gloom is on.
        /// </summary>
        private const float GLOOM_MODE_DECREMENT = 4f;
        /// <summary>
        /// Per-heart timeout factor in patient-guests mode, e.g. 8 s becomes 10 s.
        /// </summary>
        private const float PATIENT_GUESTS_MULTIPLIER = 1.25f;
        private const int HEART_RECOVERY_FOR_DISH = 1;
        /// <summary>
        /// Seconds per lost heart, read from the XML timeout attribute in init.
        /// </summary>
        private float guestOneHeartTimeout;
        /// <summary>
        /// Per-heart timeout used while gloomMode is set; equals guestOneHeartTimeout outside
        /// gloom.
        /// </summary>
        private float guestOneHeartTimeoutFast;
        public int GuestViewID;
        /// <summary>
        /// Static list of the pic ids seen by showGuestsList; each call appends the location's pics
        /// again.
        /// </summary>
        private static List<int> _locationGuestsView;
        /// <summary>
        /// Filled by showRecepies; each call appends, so a second reveal adds the dishes again.
        /// </summary>
        private List<ItemXmlData> itemXML = new List<ItemXmlData>();
        /// <summary>
        /// -1 before the order is shown, 0 after showRecepies, 1 after the player opens the order
        /// via showNeedResipies.
        /// </summary>
        private int _recipeButtonState = -1;
        /// <summary>
        /// Dish ids the guest still wants; serveGuest removes them one by one and an empty list
        /// means the order is complete.
        /// </summary>
        private List<int> neededDishId = new List<int>();
        /// <summary>
        /// Last panel state passed to showRecipePanel: 0 waiting, 1 order shown, 2 last heart or
        /// leaving; values above 0 mean the order is visible.
        /// </summary>
        private int recipeState = -1;
        /// <summary>
        /// Dishes already served, handed to the TReward when the order completes.
        /// </summary>
        private List<DishXmlData> _items = new List<DishXmlData>();

        /// <summary>
        /// Resolves every service eagerly, so each must be bound in the container before a guest is
        /// resolved.
        /// </summary>
        public TGuest(DiContainer container)
        {
            _container = container;

            _log = _container.Resolve<Engine.ILog>();
            _tSounds = _container.Resolve<utils.TSounds>();
            _library = _container.Resolve<app.ILibrary>();
            _timersManager = _container.Resolve<ITimersManager>();
            _uiManager = _container.Resolve<Engine.IUIManager>();
            _random = _container.Resolve<Engine.IRandom>();
            _mwutils = _container.Resolve<utils.mwUtils>();
            _coroutineHost = _container.Resolve<Engine.ICoroutineHost>();
            _tutorial = _container.Resolve<tutorialLib.Tutorial>();
            _dishesXml = _container.Resolve<Xmls.DishesXmlWrapper>();
            _user = _container.Resolve<Models.IMUser>();
            _itemsXml = _container.Resolve<Xmls.ItemsXmlWrapper>();
        }

        /// <summary>
        /// Set by show; SetClientStatus(false) reads it to decide whether the arrival must be
        /// forced.
        /// </summary>
        public bool IsClientVisible { get; private set; }

        /// <summary>
        /// Dishes still outstanding in the order.
        /// </summary>
        public int DishCount
        {
            get { return neededDishId.Count; }
        }

        /// <summary>
        /// Ids above 10000 are matched as whole dishes; smaller ids are treated as ingredients and
        /// match if any wanted dish's recipe lists them.
        /// </summary>
        public bool ClientNeedThis(int dishId)
        {
            if (dishId > 10000)
            {
                return neededDishId.Contains(dishId);
            }

            for (int i = 0; i < neededDishId.Count; i++)
            {
                if (app.Game.instance.dishesXml.GetDishRecepiesById(neededDishId[i]).Contains(dishId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves the id as a dish first and, failing that, as the dish that uses it as an
        /// ingredient, then checks the order.
        /// </summary>
        public bool CanServeGuest(int dishId)
        {
            //Получаем данные блюда из блюда или ингридиента
            DishXmlData dish = app.Game.instance.dishesXml.GetDishData(dishId) ?? app.Game.instance.dishesXml.GetDishDataByIngridient(dishId);
            return compareItemIds(dish.Id);
        }

        public GuestView View
        {
            get
            {
                return _clientClip;
            }
        }

        /// <summary>
        /// The container created by init; null before init.
        /// </summary>
        public override Transform ViewTransform
        {
            get
            {
                return _clientContainer;
            }
        }

        /// <summary>
        /// Call once per guest. It assigns the id, chooses the view, claims a seat, builds the
        /// order bubble and word bubble, and arms the arrival timer; the order list is filled last,
        /// from the monster XML, the unknown XML or the guest XML.
        /// </summary>
        public void init(Kitchen.MainGameView kitchenView, XmlNode xml, Action<object> onPress = null, List<XmlNode> xmlSound = null, bool changeViewId = false)
        {
            _kitchenView = kitchenView;

            // The id decides the arrival delay (guest 1 arrives after 1 s) and whether
            // checkSpecialGuestAtThisId makes this guest a monster.
            _count++;
            _id = _count;
            _xml = xml;
            _xmlClientSound = xmlSound;
            _onPress = onPress;

            // Copies the kitchen's loved state at spawn; showRecepies copies it again at reveal.
            _lovedMode = TKitchen.instance.lovedYou;
            // Locations with more than 4 guests use the mans_5 seat layout from the game XML, the
            // rest use mans.
            if (mansXML == null)
            {
                mansXML = utils.XmlDataAdapter.attrAsInt(TKitchen.instance.locXML["mans"], "count") > 4
                    ? app.Game.instance.gameXML["mans_5"].Clone()
                    : app.Game.instance.gameXML["mans"].Clone();
            }

            // инициализируем массив
            if (placesMask == null)
            {
                placesMask = new TGuest[10];
            }

            // Must run before the view is chosen, since monster and unknown guests use their own
            // XML for the view and timeout.
            _specialGuest = checkSpecialGuestAtThisId();

            // Monsters always use the MONSTER_GUEST clip and their own timeout, and they ignore
            // changeViewId.
            if (_specialGuest.isMonster)
            {
                _clientClip = _library.createMovieClip("Client" + utils.ItemIds.MONSTER_GUEST).GetComponent<GuestView>();
                guestOneHeartTimeout = utils.XmlDataAdapter.attrAsInt(_specialGuest.guestXML, "timeout");
            }
            else if (_specialGuest.isUnknown)
            {
                GuestViewID = utils.XmlDataAdapter.attrAsInt(_specialGuest.guestXML, "pic");
                _clientClip = _library.isPathAvailable("Client" + GuestViewID)
                                    ? _library.createMovieClip("Client" + GuestViewID).GetComponent<GuestView>()
                                    : getRandomClientView(TKitchen.instance.AvailableGuestID);
                guestOneHeartTimeout = utils.XmlDataAdapter.attrAsInt(_specialGuest.guestXML, "timeout");
            }
            else
            {
                GuestViewID = utils.XmlDataAdapter.attrAsInt(_xml, "pic");
                guestOneHeartTimeout = utils.XmlDataAdapter.attrAsFloat(_xml, "timeout");

                // changeViewId is true when another guest already uses this pic, so a different
                // random view is picked to avoid two identical guests.
                if (changeViewId && GuestViewID != utils.ItemIds.MONSTER_GUEST)
                {
                    _clientClip = getRandomClientView(TKitchen.instance.AvailableGuestID);
                }
                else
                {
                    _clientClip = _library.isPathAvailable("Client" + GuestViewID)
                                        ? _library.createMovieClip("Client" + GuestViewID).GetComponent<GuestView>()
                                        : getRandomClientView(TKitchen.instance.AvailableGuestID);
                }
            }

            // Frame 5 is the full-hearts pose used on arrival; gotoAnimation also starts or stops
            // playback.
            gotoAnimation(5);

            // The clip slides inside this container while the container stays at the seat
            // position.
            GameObject clientObject = new GameObject("client");
            _clientContainer = clientObject.AddComponent<RectTransform>();
            utils.UnityAdapter.addChild(_clientContainer, _clientClip.transform);
            init(_clientContainer, onPress);

            _clientClip.connect(this);

            _checkShift = new Vector2(0, -10);

            // Claims the first empty seat from 1 to 9 that the layout defines; if none is free,
            // place stays -1 and the guest gets no seat or layer.
            place = -1;
            for (int i = 1; i < 10; i++)
            {
                if (mansXML != null && utils.XmlDataAdapter.hasOwnProperty(mansXML, "place" + i + "X") && placesMask[i] == null)
                {
                    place = i;
                    placesMask[place] = this;
                    break;
                }
            }

            // Only seated guests are added to the guests layer and moved to their seat
            // coordinates.
            if (place > 0)
            {
                if (TKitchen.instance != null)
                {
                    utils.UnityAdapter.addChild(_kitchenView.guestsLayer, ViewTransform);
                }
                position = new Vector2(utils.XmlDataAdapter.attrAsFloat(mansXML, "place" + place + "X"),
                                       utils.XmlDataAdapter.attrAsFloat(mansXML, "place" + place + "Y"));
            }

            // Re-attaches the occupied seats in the fixed order 5, 3, 1, 2, 4 after each
            // placement, so their sibling order, and with it their overlap, stays the same
            // whatever order guests arrived in.
            if (placesMask[5] != null && placesMask[5].ViewTransform != null)
            {
                utils.UnityAdapter.addChild(_kitchenView.guestsLayer, placesMask[5].ViewTransform);
            }

            if (placesMask[3] != null && placesMask[3].ViewTransform != null)
            {
                utils.UnityAdapter.addChild(_kitchenView.guestsLayer, placesMask[3].ViewTransform);
            }

            if (placesMask[1] != null && placesMask[1].ViewTransform != null)
            {
                utils.UnityAdapter.addChild(_kitchenView.guestsLayer, placesMask[1].ViewTransform);
            }

            if (placesMask[2] != null && placesMask[2].ViewTransform != null)
            {
                utils.UnityAdapter.addChild(_kitchenView.guestsLayer, placesMask[2].ViewTransform);
            }

            if (placesMask[4] != null && placesMask[4].ViewTransform != null)
            {
                utils.UnityAdapter.addChild(_kitchenView.guestsLayer, placesMask[4].ViewTransform);
            }

            // Order bubble: a click opens the order (showNeedResipies); the loved icon stays
            // hidden until showRecipePanel(1).
            needResipies = _library.createMovieClip("PicGuestNeed").GetComponent<ClientProgress>();
            needResipies.Library = _library;
            needResipies.onClick += showNeedResipies;
            needResipies.onShowPopup += openRecipePopup;
            utils.UnityAdapter.visible(needResipies.lovedMode, false);
            // State 0 is the waiting panel shown before the order is revealed.
            showRecipePanel(0);

            utils.UnityAdapter.addChild(_clientContainer, needResipies.transform);
            _clientContainer.localPosition = position;

            _canvas = _clientClip.GetComponent<Canvas>();
            // The clip starts 1500 units to one side and show tweens it back to x = 0.
            randPos = UnityEngine.Random.Range(0f, 1f);
            _clientClip.transform.localPosition = new UnityEngine.Vector3(randPos > 0.5f ? 1500 : -1500, 0);

            float xScale = 0.8f;

            // Mirrors the clip when the start side and its LookRight flag match, so it faces
            // inward; e.g. randPos 0.7 with LookRight gives x scale -0.8.
            if (randPos > 0.5f && _clientClip.LookRight || randPos < 0.5f && !_clientClip.LookRight)
            {
                xScale = -0.8f;
            }

            _clientClip.ClientGraphic.transform.localScale = new UnityEngine.Vector3(xScale, 0.8f, 0.8f);
            // Both bubbles are re-parented to the clip's recipePoint so they follow the clip as it
            // walks.
            needResipies.transform.SetParent(_clientClip.recipePoint);

            needResipies.transform.localPosition = UnityEngine.Vector3.zero;
            // Word bubble stays hidden until a served guest leaves.
            clientWords = _library.createMovieClip("guestWords").GetComponent<ClientWords>();
            utils.UnityAdapter.addChild(_clientContainer, clientWords.transform);
            clientWords.transform.SetParent(_clientClip.recipePoint);
            clientWords.transform.localPosition = UnityEngine.Vector3.zero;
            clientWords.gameObject.SetActive(false);

            showBingo = false;

            // Must run after needResipies exists, because it swaps needResipies.hpClip.
            SetPatientsClientStatus();

            utils.UnityAdapter.visible(needResipies.hpClip, false);

            needResipies.hp_mc_gotoAndStop(5);

            // XML starttime is in seconds; e.g. starttime 2.5 gives 2500, while guest 1 always
            // gets 1000.
            int delay = (int)(1000 * (_id == 1 ? 1 : utils.XmlDataAdapter.attrAsFloat(_xml, "starttime")));
            timer = _timersManager.createTimer(delay);
            timer.onTimer += show;

            // While paused the timer is only created; pause(false) starts it later. With the
            // tutorial showing, the arrival waits for SetClientStatus(false).
            if (!_pause)
            {
                if (_tutorial.Visible)
                    PausedByTutorial = true;
                else
                    timer.start();
            }

            // Clicks stay off until the arrival tween completes.
            enabledClient = false;

            utils.UnityAdapter.visible(needResipies.gameObject, false);

            TKitchen.guestsNow.Add(this);

            // Monster orders come from the man node chosen in checkSpecialGuestAtThisId, not from
            // the spawn XML.
            if (_specialGuest.isMonster)
            {
                XmlNodeList dishes = _specialGuest.guestXML.ChildNodes;
                for (int i = 0; i < dishes.Count; i++)
                {
                    this.neededDishId.Add(utils.XmlDataAdapter.attrAsInt(dishes[i], "id"));
                }
                return;
            }

            // Unknown guests order only the first dish in their XML.
            if (_specialGuest.isUnknown)
            {
                neededDishId.Add(utils.XmlDataAdapter.attrAsInt(_specialGuest.guestXML.FirstChild, "id"));
                return;
            }

            XmlNodeList xnl = _xml.ChildNodes;
            for (int i = 0; i < xnl.Count; i++)
            {
                this.neededDishId.Add(utils.XmlDataAdapter.attrAsInt(xnl[i], "id"));
            }
        }

        /// <summary>
        /// true holds the guest for the tutorial; false releases it and, if it has not arrived yet,
        /// calls show at once instead of waiting for the timer.
        /// </summary>
        public void SetClientStatus(bool status)
        {
            if (timer == null)
                return;

            if (status)
            {
                PausedByTutorial = true;
                timer.pause();
            }
            else
            {
                PausedByTutorial = false;
                if (!IsClientVisible)
                {
                    show(TimerEvent.TIMER_COMPLETE);
                }
            }
        }

        /// <summary>
        /// Each call in patient mode multiplies the timeout by 1.25 again. The booster hearts clip
        /// replaces the usual one and takes over its visibility. In both modes the fast timeout is
        /// reset to the normal one.
        /// </summary>
        public void SetPatientsClientStatus()
        {
            if (TKitchen.instance.patientGuestsMode)
            {
                // меняем сердца клиента если есть бустер (режим терпеливых клиентов)
                bool activity = false;
                guestOneHeartTimeout *= PATIENT_GUESTS_MULTIPLIER;

                if (needResipies.hpClip != null)
                {
                    activity = utils.UnityAdapter.isVisible(needResipies.hpClip);
                    needResipies.hpClip.SetActive(false);
                    needResipies.hpClip = null;
                }

                needResipies.hpClip = needResipies.boosterHearts;
                utils.UnityAdapter.visible(needResipies.hpClip, activity);
            }
            else
            {
                needResipies.hpClip = needResipies.usualHearts;
            }

            guestOneHeartTimeoutFast = guestOneHeartTimeout;
        }

        /// <summary>
        /// Picks a random view id and retries while that id is already in use by a current guest
        /// and some id in the list is still free; a duplicate is accepted only when every id is
        /// taken.
        /// </summary>
        private GuestView getRandomClientView(List<int> guests)
        {
            int id = guests[UnityEngine.Random.Range(0, guests.Count)];
            if (TKitchen.guestsNow.Find(x => x.GuestViewID == id) != null && guests.Exists(g => TKitchen.guestsNow.Find(x => x.GuestViewID == g) == null))
            {
                return getRandomClientView(guests);
            }

            GuestViewID = id;
            return _library.createMovieClip("Client" + id).GetComponent<GuestView>();
        }

        /// <summary>
        /// The checkmark is created on first selection and then only toggled.
        /// </summary>
        protected override void OnSelect(bool selected)
        {
            if (ViewTransform == null)
            {
                return;
            }

            if (_checkMark == null)
            {
                _checkMark = _library.createMovieClip("checkmark");
                utils.UnityAdapter.addChild(ViewTransform, _checkMark, true);
            }
            _checkMark.gameObject.SetActive(selected);
        }

        /// <summary>
        /// Empties every seat without resizing the array; does nothing while the array is null.
        /// </summary>
        public static void clearPlacesMask()
        {
            int len = placesMask != null ? placesMask.Length : 0;
            for (int i = 0; i < len; i++)
            {
                placesMask[i] = null;
            }
        }

        /// <summary>
        /// Stops the horizontal tween and all three timers, leaves guestsNow, frees the seat and,
        /// while the kitchen exists, spawns replacements through showGuestsList. Passing the
        /// boolean true keeps the reward alive so its animation can finish after the guest is gone.
        /// </summary>
        public override void free(object e = null)
        {
            if (tween != null)
            {
                _coroutineHost.StopCoroutine(tween);
                tween = null;
            }

            if (timer != null)
            {
                timer.stop();
            }

            if (_alienTimer != null)
            {
                _alienTimer.stop();
            }

            if (unknownRecipeTimer != null)
            {
                unknownRecipeTimer.stop();
            }

            TKitchen.guestsNow.Remove(this);

            if (place > 0)
                placesMask[place] = null;

            if (TKitchen.instance != null)
            {
                // Reads the first man of the location on every free; once set, withoutOldJapanese
                // stays true.
                if (utils.XmlDataAdapter.attrAsInt(
                        utils.XmlDataAdapter.getChildrenOfType(
                            TKitchen.instance.locXML["mans"],
                            "man"
                        )[0],
                        "pic"
                    ) == -1)
                {
                    withoutOldJapanese = true;
                }
                // Frees the seat first so showGuestsList can count it as available.
                showGuestsList(_kitchenView, TKitchen.instance.locXML["mans"], _onPress, false, "TGuest.free", _container);
            }

            // Only the boolean true suppresses the reward release; null or any other value frees
            // it.
            if (!(e != null && e is bool && ((bool)e)) && reward != null)
            {
                reward.free();
            }

            _onPress = null;
            if (_clientContainer != null) UnityEngine.Object.Destroy(_clientContainer.gameObject);
            base.free();
        }

        public GuestView clientClip { get { return _clientClip; } }

        /// <summary>
        /// Unknown guests ignore clicks. Otherwise it clears the idle arrow, points the kitchen at
        /// the first outstanding dish and marks the order as opened.
        /// </summary>
        public void showNeedResipies()
        {
            if (_specialGuest.isUnknown)
                return;

            if (needResipies.IsAfkArrowActive)
                needResipies.IsAfkArrowActive = false;

            if (neededDishId != null && neededDishId.Count > 0)
                TKitchen.instance.currentFood = _itemsXml.GetItem(neededDishId[0]);

            _recipeButtonState = 1;
        }

        public void openRecipePopup()
        {
        }

        /// <summary>
        /// Writes the static _pause used by every tween, then pauses or resumes this guest's timer.
        /// </summary>
        public void pause(bool paused)
        {
            _pause = paused;
            startAndStopAnimation(!paused);

            if (paused)
            {
                // A guest still tweening during the tutorial keeps its timer running.
                if (tween != null && _tutorial.Visible)
                    return;

                if (timer != null)
                    timer.pause();
            }
            else
            {
                // A guest held by the tutorial stays held until SetClientStatus(false).
                if (PausedByTutorial)
                    return;

                // Resumes a paused timer or starts one that was created but never started, as in
                // init while paused.
                if (timer != null)
                {
                    if (timer.isPaused)
                        timer.resume();
                    else if (!timer.isStarted)
                        timer.start();
                }
            }
        }

        public int recipeButtonState
        {
            get { return _recipeButtonState; }
        }

        /// <summary>
        /// Detaches every handler from the shared timer, whichever one is passed, and stops it, so
        /// the next phase can attach its own handler to the same timer.
        /// </summary>
        private void stop(Timer.OnTimerEvent timerHandler)
        {
            if (timer == null)
                return;

            timer.onTimer = null;
            timer.stop();
        }

        /// <summary>
        /// Arrival handler for the first timer phase. It bobs the guest vertically and slides it to
        /// x = 0 over 3 s; when the slide ends the guest becomes fully visible and clickable, and
        /// the timer is re-armed for showRecepies.
        /// </summary>
        public void show(TimerEvent timerEvent)
        {
            if (TKitchen.instance == null)
                return;

            IsClientVisible = true;

            stop(show);

            // No arrival once the time counter is gone or finished; the guest stays offscreen.
            if (TTimeCounter.win == null || TTimeCounter.win.finished)
                return;

            // A pic -1 guest raises gloom on arrival, before its order is even shown.
            checkGloomMode(true, this, true);

            if (_canvas != null)
                _canvas.sortingOrder = 0;

            // Samples YposCurve from 0 to 5 over 3 s for the walking bob.
            posTween = _coroutineHost.StartCoroutine(simpleTween(0, 5, 3, delegate (float progress)
            {
                if (_clientClip != null)
                {
                    _clientClip.transform.localPosition = new Vector3(_clientClip.transform.localPosition.x, _clientClip.YposCurve.Evaluate(progress), 0);
                }
            }, delegate
            {
                posTween = null;
            }));

            if (_clientClip != null)
                tween = _coroutineHost.StartCoroutine(simpleTween(_clientClip.transform.localPosition.x, 0, 3, delegate (float progress)
                {
                    if (_clientClip != null)
                    {
                        _clientClip.transform.localPosition = new Vector3(progress, _clientClip.transform.localPosition.y, 0);
                        if (!_clientClip.gameObject.activeSelf)
                        {
                            _clientClip.gameObject.SetActive(true);
                        }
                    }
                }, delegate
                {
                    if (_clientClip == null)
                        return;

                    // Alpha 1 is what makes IsVisible true.
                    _clientClip.setAlpha(1f);

                    if (needResipies != null)
                    {
                        utils.UnityAdapter.visible(needResipies.gameObject, true);
                    }

                    // Sorting order 2 lifts the seated guest above guests still walking, which use
                    // 0.
                    if (_canvas != null)
                        _canvas.sortingOrder = 2;

                    tween = null;
                    enabledClient = true;
                    _clientClip.transform.localPosition = new Vector3(_clientClip.transform.localPosition.x, 0, 0);

                    checkGuestsSound("soundApp");

                    if (_tutorial.Visible)
                    {
                        showRecepies();
                    }
                    else
                    {
                        // The XML time attribute is in seconds; a positive newGuestHP skips that
                        // wait and reveals the order at once.
                        int delay = (int)(1000 * (newGuestHP > 0 ? 0 : utils.XmlDataAdapter.attrAsFloat(_xml, "time")));

                        timer.setDelay(delay);
                        timer.onTimer += showRecepies;
                        timer.start();
                    }
                }));
        }

        /// <summary>
        /// Reveals the order: switches the panel to state 1, shows hearts, puts the dishes on the
        /// bubble and starts the heart countdown from newGuestHP.
        /// </summary>
        public void showRecepies(TimerEvent evt = TimerEvent.TIMER)
        {
            if (TKitchen.instance == null)
                return;

            stop(showRecepies);

            // Guests revealed while gloom is on join it at once.
            if (gloomMode)
            {
                joiningIntoGloomMode(this);
            }

            _lovedMode = TKitchen.instance.lovedYou;
            showRecipePanel(1);
            utils.UnityAdapter.visible(needResipies.hpClip, true);

            // Unknown guests show only the placeholder icon and stop after the first dish; a
            // single-dish order stops after its only dish.
            for (int i = 0; i < neededDishId.Count; i++)
            {
                ItemXmlData resipie = _itemsXml.GetItem(neededDishId[i]);
                itemXML.Add(resipie);

                if (_specialGuest.isUnknown)
                {
                    // The first such guest switches to the unknown icon after a 1 s timer; later
                    // ones show it immediately.
                    if (_specialGuest.unknownShowFirst && !showUnknownRecipe)
                    {
                        showUnknownRecipe = true;

                        unknownRecipeTimer = _timersManager.createTimer(1000);
                        unknownRecipeTimer.onTimer += changeToUnknownRecipe;
                        unknownRecipeTimer.start();
                    }
                    else
                    {
                        itemRecepies = _library.createObject<UnityEngine.Sprite>("unknown").getIcon();
                    }

                    needResipies.SetClientDish(0);
                    break;
                }

                if (neededDishId.Count > 1)
                {
                    needResipies.SetClientDish(neededDishId[i]);
                }
                else
                {
                    needResipies.SetClientDish(neededDishId[i]);
                    break;
                }
            }

            // Makes the first outstanding dish the kitchen's current food, except for unknown
            // guests.
            if (!_specialGuest.isUnknown && neededDishId.Count > 0)
            {
                TKitchen.instance.currentFood = _itemsXml.GetItem(neededDishId[0]);
            }
            // Starts the countdown at newGuestHP hearts lost; showHPTime draws the first frame at
            // once and then waits one timeout.
            hpTime = newGuestHP;
            showHPTime();

            _recipeButtonState = 0;
        }

        /// <summary>
        /// Refills the hearts to full and sets loved mode, which freezes further heart loss; any
        /// gloom is then cleared for every guest via salvationWithBoost.
        /// </summary>
        public void loveYou()
        {
            _lovedMode = true;

            hpTime = 0;
            needResipies.hp_mc_gotoAndStop(5);

            gotoAnimation(5);

            // A guest on its last heart (panel state 2) goes back to the normal order panel.
            if (utils.UnityAdapter.isVisible(needResipies.state[2]) && _lovedMode)
            {
                showRecipePanel(1);
            }

            if (utils.UnityAdapter.isVisible(needResipies.state[1]))
            {
                utils.UnityAdapter.visible(needResipies.lovedMode, TKitchen.instance.lovedYou);
            }

            if (enabledClient)
            {
                // The heart flies from the kitchen heart bar to the guest only once it has arrived
                // and is clickable.
                utils.TAddAnimation.addAnimations(_mwutils, "picHeartGuest", TKitchen.instance.KitchenView.heart_progress_mc_heart, needResipies.hpClip.transform, 5, TKitchen.instance.KitchenView.UI, null);
            }

            salvationWithBoost();
        }

        /// <summary>
        /// True only after the arrival tween has set alpha to exactly 1.
        /// </summary>
        public bool IsVisible
        {
            get { return _clientClip != null && _clientClip.color.a == 1f; }
        }

        public bool activeClient
        {
            get { return enabledClient; }
        }

        /// <summary>
        /// Shows exactly one of the three panel states (0, 1, 2) and, while gloom is on, its
        /// coloured outline.
        /// </summary>
        private void showRecipePanel(int state)
        {
            recipeState = state;
            for (int i = 0; i < 3; i++)
            {
                bool needShow = state == i;
                bool needToShowColorOutline = gloomMode && state == i;

                // pic -1 guests never show the gloom outline.
                if (utils.XmlDataAdapter.attrAsInt(_xml, "pic") == -1)
                    needToShowColorOutline = false;

                utils.UnityAdapter.visible(needResipies.state[i], needShow);
                utils.UnityAdapter.visible(needResipies.color[i], needToShowColorOutline);
            }

            // The loved icon follows the kitchen's current loved state whenever the order panel is
            // shown.
            if (state == 1)
            {
                utils.UnityAdapter.visible(needResipies.lovedMode, TKitchen.instance.lovedYou);
            }
        }

        public int getRecipeState
        {
            get { return recipeState; }
        }

        /// <summary>
        /// One heart tick. Outside the tutorial it stops the timer, draws frame 5 - hpTime, adds
        /// one to hpTime and re-arms itself; e.g. from hpTime 0 it draws 5, 4, 3, 2, 1, 0 one
        /// timeout apart and on the sixth call, with hpTime 6, the guest is lost.
        /// </summary>
        private void showHPTime(TimerEvent e = TimerEvent.TIMER)
        {
            int delay;

            // In the tutorial no heart is lost: the timer only re-arms with the full timeout.
            if (_tutorial.Visible)
            {
                delay = (int)(1000 * (guestOneHeartTimeout));

                if (timer != null && timer.isStarted)
                {
                    timer.onTimer = null;
                    timer.stop();
                }

                timer.setDelay(delay);
                timer.onTimer += showHPTime;
                timer.start();

                // Каждый раз при показе гостя - отнимаем хп, если есть комбо
                if (newGuestHP > 0)
                {
                    needResipies.hp_mc_gotoAndStop(5 - hpTime);
                    gotoAnimation((5 - hpTime + 1) > 5 ? 5 : (5 - hpTime + 1));
                }

                return;
            }

            // Every non-tutorial tick first cancels the pending one, so an extra call (recovery,
            // gloom) restarts the wait.
            stop(showHPTime);

            // Loved mode leaves the timer stopped, so hearts stay frozen until resetLovedMode or
            // resetMagicianHearts.
            if (_lovedMode)
            {
                return;
            }

            if (needResipies != null)
                needResipies.hp_mc_gotoAndStop(5 - hpTime);

            hpTime++;
            if (hpTime > 5)
            {
                // An unserved monster is not walked off but leaves through the alien animation
                // after 1800 ms, unless the location type is clientLeave.
                if (_specialGuest.isMonster && TKitchen.instance.loc.location.LocationType != Models.LocationType.clientLeave)
                {
                    if (needResipies != null)
                        needResipies.gameObject.SetActive(false);
                    gotoAnimation(7);

                    _alienTimer = _timersManager.createTimer(1800, 1);
                    _alienTimer.onTimer = AlienTimerHandler;
                    _alienTimer.start();
                }
                else
                {
                    hideGuest();
                }

                // Every lost guest counts as a loser and resets the noClientsLose quest, for
                // monsters as well.
                TKitchen.progress.loserClients++;
                TKitchen.instance.IngameQuestUpdateDatas[QuestName.noClientsLose].NeedReset = true;
                return;
            }

            _tSounds.PlaySound(sound.SoundConstants.STIRRING);
            // hpTime 5 means the last heart is showing, so the warning panel (state 2) appears.
            if (hpTime > 4)
            {
                showRecipePanel(2);
            }

            gotoAnimation(5 - hpTime + 1);

            // Gloom shortens each tick to the fast timeout.
            delay = (int)(1000 * (gloomMode ? guestOneHeartTimeoutFast : guestOneHeartTimeout));

            timer.setDelay(delay);
            timer.onTimer += showHPTime;
            timer.start();
        }

        /// <summary>
        /// Ends a monster's visit: it leaves, then may take one other guest with it.
        /// </summary>
        private void AlienTimerHandler(TimerEvent timerEvent)
        {
            stop(AlienTimerHandler);

            hideMonsterGuest();

            checkMonster();
        }

        /// <summary>
        /// Acts only while this guest's id is still its monsterAt entry. It abducts the first
        /// active, non-monster guest in guestsNow, and in every case the guest stops being a
        /// monster afterwards.
        /// </summary>
        private void checkMonster()
        {
            if (_id != TKitchen.instance.monsterAt[_specialGuest.monsterIndex])
            {
                return;
            }

            for (int i = 0; i < TKitchen.guestsNow.Count; i++)
            {
                TGuest g = TKitchen.guestsNow[i];
                if (g != null &&
                    g.activeClient &&
                    g != this &&
                    !isMonster(g._id))
                {
                    g.hideWithMonster();

                    _specialGuest.isMonster = false;
                    break;
                }
            }

            if (_specialGuest.isMonster)
            {
                _specialGuest.isMonster = false;
            }
        }

        /// <summary>
        /// Jumps the clip to a frame and then plays or stops it through startAndStopAnimation.
        /// </summary>
        private void gotoAnimation(int clipId, bool animationStart = true)
        {
            _clientClip.gotoAndStop(clipId);
            startAndStopAnimation(animationStart);
        }

        /// <summary>
        /// Shared exit for served and unserved guests: updates the kitchen counters, may open the
        /// continuation window, drops gloom, stops the hearts and walks the guest off. tweenHandler
        /// runs after the walk-off.
        /// </summary>
        private void hideMan(Action tweenHandler = null)
        {
            enabledClient = false;

            // In untimed locations each leaving guest lowers mansCount. The counter animation runs
            // for served guests when nothing can be lost, or for unserved ones when losses are
            // limited.
            if (TKitchen.instance != null && utils.XmlDataAdapter.attrAsInt(TKitchen.instance.loc.location.xml, "time") == 0)
            {
                TKitchen.instance.mansCount--;
                if (TKitchen.instance.possibleToLose == 0 && neededDishId.Count <= 0)
                {
                    TKitchen.instance.startMenCounterAnimation();
                }
                else if (TKitchen.instance.possibleToLose != 0 && neededDishId.Count > 0)
                {
                    TKitchen.instance.startMenCounterAnimation();
                }
            }

            // Opens the continuation window once losses reach possibleToLose, unless the kitchen
            // is in stay mode.
            if (TKitchen.instance != null &&
                TKitchen.instance.possibleToLose != 0 &&
                TKitchen.instance.visitorsLost == TKitchen.instance.possibleToLose &&
                !TKitchen.instance.stay)
            {
                ((Kitchen.ITContinuationModel)_uiManager.showWindow(typeof(Kitchen.TContinuationWindow)).model).setData(false);
            }

            // satisfied is true only if the whole order was served.
            checkGloomMode(false, this, (neededDishId.Count <= 0));

            stop(showHPTime);
            needResipies.gameObject.SetActive(false);
            _canvas.sortingOrder = 0;

            // Unserved guests walk straight off without the happy pose; free comes only from
            // tweenHandler.
            if (neededDishId.Count > 0)
            {
                TKitchen.instance.ClientLeave();
                posTween = _coroutineHost.StartCoroutine(simpleTween(0, 5, 2.8f,
                delegate (float progress)
                { if (_clientClip != null) _clientClip.transform.localPosition = new Vector3(_clientClip.transform.localPosition.x, _clientClip.YposCurve.Evaluate(progress), 0); },
                () =>
                { posTween = null; }));

                // Leaves toward the side opposite to the one it entered from: an entry from +1500
                // leaves toward -1500.
                tween = _coroutineHost.StartCoroutine(simpleTween(0, randPos > 0.5f ? -1500 : 1500, 2f,
                delegate (float progress)
                { if (_clientClip != null) _clientClip.transform.localPosition = new Vector3(progress, _clientClip.transform.localPosition.y, 0); },
                () =>
                { tween = null; if (_clientClip != null) _clientClip.gameObject.SetActive(false); if (tweenHandler != null) { tweenHandler(); } }));
                return;
            }

            // Word bubble for served guests who lost fewer than 3 hearts, or when showBingo is
            // set.
            if (hpTime < 3 || showBingo)
            {
                clientWords.gameObject.SetActive(true);
                clientWords.Init(showBingo);
                needResipies.gameObject.SetActive(false);
            }

            bool animRun = false;
            // The frame-6 pose drives the walk-off from its callback; animRun makes sure the
            // tweens start only once even if the callback fires again.
            _clientClip.gotoAndStop(6, () =>
            {
                if (animRun)
                    return;

                animRun = true;

                posTween = _coroutineHost.StartCoroutine(simpleTween(0, 5, 2.8f,
                delegate (float progress)
                { if (_clientClip != null) _clientClip.transform.localPosition = new Vector3(_clientClip.transform.localPosition.x, _clientClip.YposCurve.Evaluate(progress), 0); },
                () =>
                { posTween = null; }));

                tween = _coroutineHost.StartCoroutine(simpleTween(0, randPos > 0.5f ? -1500 : 1500, 2f,
                delegate (float progress)
                { if (_clientClip != null) _clientClip.transform.localPosition = new Vector3(progress, _clientClip.transform.localPosition.y, 0); },
                () =>
                { tween = null; if (_clientClip != null) _clientClip.gameObject.SetActive(false); this.free(true); if (tweenHandler != null) { tweenHandler(); } }));
            });
        }

        /// <summary>
        /// Reads the clip's mouseEnabled flag and returns false once the clip is destroyed; the
        /// setter needs a live clip.
        /// </summary>
        public bool enabledClient
        {
            get
            {
                if (!_clientClip)
                    return false;

                return _clientClip.mouseEnabled;
            }
            set { _clientClip.mouseEnabled = value; }
        }

        /// <summary>
        /// Walks the guest off and frees it when the walk ends.
        /// </summary>
        private void hide(object e = null)
        {
            enabledClient = false;
            hideMan(() => { this.free(); });
        }

        /// <summary>
        /// Unserved exit: the warning panel, bad sound and frame-1 pose come before the walk-off.
        /// </summary>
        private void hideGuest(object e = null)
        {
            enabledClient = false;
            itemRecepies = null;
            showRecipePanel(2);

            checkGuestsSound("soundBad");

            gotoAnimation(1);

            hide();
        }

        /// <summary>
        /// Same exit as hideGuest but without switching the panel, since the monster's bubble is
        /// already hidden.
        /// </summary>
        private void hideMonsterGuest()
        {
            enabledClient = false;
            itemRecepies = null;

            checkGuestsSound("soundBad");

            gotoAnimation(1);

            hide();
        }

        /// <summary>
        /// Monsters accept only the id in their own XML; others accept any outstanding dish; with
        /// an empty order the guest XML id is the fallback.
        /// </summary>
        private bool compareItemIds(int itemId)
        {
            if (_specialGuest.isMonster)
            {
                return itemId == utils.XmlDataAdapter.attrAsInt(_specialGuest.guestXML, "id");
            }

            if (neededDishId.Count > 0)
            {
                return !(neededDishId.IndexOf(itemId) == -1);
            }

            if (itemId == utils.XmlDataAdapter.attrAsInt(_xml, "id"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts the serve toward the drink or dish quest, chosen by the device item's IsDrinkable
        /// flag, then serves; a missing quest entry is created with count 1.
        /// </summary>
        public void giveDish(DishXmlData dishItem)
        {
            //Обрабатываем выполнение квеста
            if (_itemsXml.GetItem(dishItem.DeviceId).IsDrinkable)
            {
                if (TKitchen.instance.IngameQuestUpdateDatas.ContainsKey(QuestName.drink))
                    TKitchen.instance.IngameQuestUpdateDatas[QuestName.drink].QuestCount++;
                else
                    TKitchen.instance.IngameQuestUpdateDatas.Add(QuestName.drink, new Models.QuestUpdateData { QuestName = QuestName.drink, QuestCount = 1 });
            }
            else
            {
                if (TKitchen.instance.IngameQuestUpdateDatas.ContainsKey(QuestName.dish))
                    TKitchen.instance.IngameQuestUpdateDatas[QuestName.dish].QuestCount++;
                else
                    TKitchen.instance.IngameQuestUpdateDatas.Add(QuestName.dish, new Models.QuestUpdateData { QuestName = QuestName.dish, QuestCount = 1 });
            }

            serveGuest(dishItem);
        }

        /// <summary>
        /// Sums, over the dish's ingredients, the Tips value at the user's upgrade level; e.g. two
        /// ingredients paying 3 and 4 tips at their levels give 7.
        /// </summary>
        private int CalculateDishPrice(int dishId)
        {
            int payment = 0;
            List<int/*Ингридиент*/> dishParts = _dishesXml.GetDishRecepiesById(dishId);
            //Для каждого ингридиента обрабатываем прибавку, которая идет за прокачку
            for (int j = 0; j < dishParts.Count; j++)
            {
                int ingridientId = dishParts[j];
                var item = _user.items.find(ingridientId);
                int upgrade = item.upgrade;
                var itemUpgrades = _itemsXml.GetItemUpgrades(ingridientId);
                payment += itemUpgrades[upgrade].Tips;
            }

            return payment;
        }

        /// <summary>
        /// Applies one served dish. With dishes left it only banks the payment; on the last dish it
        /// fills the kitchen heart bar, pays tips through a new TReward, walks the guest off and
        /// may grant a tourist chest.
        /// </summary>
        private void serveGuest(DishXmlData item)
        {
            _tSounds.PlaySound(sound.SoundConstants.SERVE);

            //если выполнен заказ в 2,3 тарелки то добавляем сердечки
            if (neededDishId.Count > 1)
            {
                // The count is checked before removal, so every dish of a 2- or 3-dish order, the
                // last included, restores hearts.
                heartsRecovery();
            }
            gotoAnimation(5);

            // Removes one occurrence of the id from the order and from the bubble.
            neededDishId.Remove(item.Id);
            needResipies.RemoveDish(item.Id);

            _items.Add(item);
            int payment = CalculateDishPrice(item.Id);
            // Unknown guests finish after any one dish even if more ids remain.
            if (neededDishId.Count > 0 && !_specialGuest.isUnknown)
            {
                _payment += payment;
                showNeedResipies();
                return;
            }
            //Иначе посетитель доволен и уходит

            int pulsTime = hpTime > 0 ? 5 - (hpTime - 1) : 5 - hpTime;
            // pulsTime is the hearts still held: hpTime 0 or 1 gives 5, hpTime 3 gives 3, hpTime 6
            // would give 0.
            if (pulsTime < 0) pulsTime = 0;

            // The kitchen bar is clamped to its maximum, and hpMax fires only on the serve that
            // first reaches it.
            int previousHpCount = TKitchen.instance.hpCount;
            TKitchen.instance.hpCount += pulsTime;

            if (TKitchen.instance.hpCount >= TKitchen.instance.maxHpCount)
            {
                TKitchen.instance.hpCount = TKitchen.instance.maxHpCount;

                if (previousHpCount < TKitchen.instance.maxHpCount)
                    TKitchen.instance.hpMax(this);
            }
            else if (utils.XmlDataAdapter.attrAsInt(_xml, "pic") == utils.ItemIds.MAGICIAN_GUEST &&
                !_specialGuest.isUnknown && !_specialGuest.isMonster)
            {
                // The magician bonus applies only when the bar is not yet full.
                TKitchen.instance.hpMaxMagician(pulsTime, this);
            }

            // Loved mode pays as if all 5 hearts were kept.
            pulsTime = TKitchen.instance.lovedYou ? 5 : pulsTime;

            // Tips equal total payment times hearts divided by 5; e.g. dishes worth 8 and 12 with
            // 3 hearts give round(20 * 3 * 5 / 25) = 12.
            int tips = Mathf.RoundToInt((float)(payment + _payment) * pulsTime * 5f / 25f);
            if (TKitchen.instance.extraTips)
                tips *= TKitchen.instance.tipsFactor;

            // Starts the walk-off; the served path ends in free(true), which keeps the reward
            // created below.
            hideMan();

            string bonus_str = "";
            reward = new TReward(_items, tips, payment + _payment, delegate (TReward.CompleteResult res)
            {
            }, _container, bonus_str);
            if (TKitchen.instance.IngameQuestUpdateDatas.ContainsKey(QuestName.serveClients))
                TKitchen.instance.IngameQuestUpdateDatas[QuestName.serveClients].QuestCount++;
            else
                TKitchen.instance.IngameQuestUpdateDatas.Add(QuestName.serveClients, new Models.QuestUpdateData
                {
                    QuestName = QuestName.serveClients,
                    QuestCount = 1
                });

            utils.UnityAdapter.addChild(TKitchen.instance.KitchenView.rewardLayer, reward.movieClip);
            reward.movieClip.position = _clientClip.bottomMarker.position;

            // Gives the reward its own override-sorted canvas on the Kitchen layer with a
            // raycaster, so it draws above the guests and can receive UI raycasts.
            Canvas rewardMovieClipCanvas = reward.movieClip.gameObject.AddComponent<Canvas>();
            rewardMovieClipCanvas.overrideSorting = true;
            rewardMovieClipCanvas.sortingLayerName = "Kitchen";
            rewardMovieClipCanvas.sortingOrder = 1;
            rewardMovieClipCanvas.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();


            checkTouristBonus();

            // With hearts left, a heart flies from the guest to the kitchen heart bar.
            if (pulsTime > 0)
            {
                utils.TAddAnimation.addAnimations(_mwutils, "picHeartGuest", _clientClip.transform, TKitchen.instance.KitchenView.heart_progress_mc_heart, 5, TKitchen.instance.KitchenView.UI, null);
            }

            checkGuestsSound("soundHappy");
        }

        /// <summary>
        /// Spawns the next batch of guests, starting at TKitchen.instance.currentClient, and
        /// advances that index. Returns how many of the new guests ended up under a parent, i.e.
        /// got a seat.
        /// </summary>
        public static int showGuestsList(Kitchen.MainGameView kitchenView, XmlNode xml, Action<object> onClickGuest = null, bool addMaxClient = false, string value = "", DiContainer container = null, bool useBooster = false)
        {
            int guestsToShow = 0;
            int guestsAvailableToShow = 1;
            if (TKitchen.instance == null)
            {
                return guestsToShow;
            }

            List<XmlNode> xmlClientSound = utils.XmlDataAdapter.getChildrenOfType(app.Game.instance.gameXML["clientsSound"], "client");
            // Nothing spawns after the time counter finishes, or in untimed locations once every
            // listed guest has been used.
            if (TTimeCounter.win == null || !TTimeCounter.win.finished)
            {
                if (utils.XmlDataAdapter.attrAsInt(TKitchen.instance.loc.location.xml, "time") != 0 || TKitchen.instance.currentClient < TKitchen.instance.xmlClientCount)
                {
                    // Counts consecutive seats place1X, place2X, ... in the layout; e.g. three
                    // defined seats give 3.
                    while (utils.XmlDataAdapter.hasOwnProperty(mansXML, "place" + (guestsAvailableToShow + 1) + "X"))
                    {
                        guestsAvailableToShow++;
                    }

                    // With a count set, the first fill, or addMaxClient, spawns up to min(seats,
                    // count) and later calls spawn one; e.g. 3 seats and count 5 give 3 at start.
                    if (utils.XmlDataAdapter.attrAsInt(xml, "count") > 0)
                    {
                        if (TKitchen.instance.currentClient == 0 || addMaxClient)
                            guestsAvailableToShow = Mathf.Min(guestsAvailableToShow, utils.XmlDataAdapter.attrAsInt(xml, "count"));
                        else
                            guestsAvailableToShow = 1;
                    }
                    else
                    {
                        // Without a count, each occupied seat reduces the batch.
                        for (int i = 0; i < placesMask.Length; i++)
                        {
                            if (placesMask[i] != null)
                                guestsAvailableToShow--;
                        }
                    }

                    // The booster always spawns 3, whatever the seat count.
                    if (useBooster)
                        guestsAvailableToShow = 3;

                    if (_locationGuestsView == null)
                    {
                        _locationGuestsView = new List<int>();
                    }
                    for (int i = 0; i < xml.ChildNodes.Count; i++)
                    {
                        _locationGuestsView.Add(utils.XmlDataAdapter.attrAsInt(xml.ChildNodes[i], "pic"));
                    }
                    //Добавляем посетителей на кухню, начиная с TKitchen.instance.currentClient
                    for (int i = TKitchen.instance.currentClient; i < TKitchen.instance.currentClient + guestsAvailableToShow; ++i)
                    {
                        int currentClientIndex = i;
                        // Indexes past the list wrap around; e.g. 6 listed guests and i = 7 give
                        // index 1.
                        if (i >= TKitchen.instance.xmlClientCount)
                        {
                            currentClientIndex = i % TKitchen.instance.xmlClientCount;
                        }

                        // In stay mode a missing node is replaced by counting back from the end.
                        if (TKitchen.instance.stay && xml.ChildNodes[currentClientIndex] == null)
                        {
                            currentClientIndex = TKitchen.instance.xmlClientCount - i;
                        }

                        TGuest client;
                        // When the first man is disabled, index 0 spawns the following man
                        // instead.
                        if (withoutOldJapanese && currentClientIndex == 0)
                        {
                            client = container.Resolve<TGuest>();
                            client.init(kitchenView, xml.ChildNodes[currentClientIndex + 1], onClickGuest, xmlClientSound,
                                TKitchen.instance.Guests.Find(g => g.GuestViewID == utils.XmlDataAdapter.attrAsInt(xml, "pic")) != null);
                        }
                        else
                        {
                            // checkBlondesPosition may rewrite the location XML or return a
                            // substitute node; null means the listed node is used.
                            XmlNode currentClient = checkBlondesPosition(currentClientIndex, container.Resolve<Engine.IRandom>());
                            currentClient = currentClient ?? xml.ChildNodes[(currentClientIndex) % xml.ChildNodes.Count];

                            client = container.Resolve<TGuest>();
                            client.init(kitchenView, currentClient, onClickGuest, xmlClientSound,
                                TKitchen.instance.Guests.Find(g => g.GuestViewID == utils.XmlDataAdapter.attrAsInt(currentClient, "pic")) != null);
                        }
                        // Guests that got no seat are still registered but not counted.
                        if (client.ViewTransform != null && client.ViewTransform.parent != null)
                            guestsToShow++;
                        TKitchen.instance.Guests.Add(client);
                    }

                    // Advances by the planned batch size even if some guests got no seat.
                    TKitchen.instance.currentClient += guestsAvailableToShow;
                }
            }

            // An empty kitchen after spawning signals completion through onComplete.
            if (TKitchen.guestsNow.Count < 1)
            {
                if (onComplete != null && TKitchen.progress != null)
                {
                    onComplete();
                }
            }

            return guestsToShow;
        }

        /// <summary>
        /// Устанавливает паузу во всех клиентах 
        /// </summary>
        /// <param name="paused"><c>true</c>, если установить паузу, иначе <c>false</c>.</param>
        public static void allGuestsPause(bool paused)
        {
            // Each guest's pause also writes the shared _pause flag.
            if (TKitchen.guestsNow != null)
            {
                for (int i = 0; i < TKitchen.guestsNow.Count; i++)
                {
                    TGuest c = TKitchen.guestsNow[i];
                    c.pause(paused);
                }
            }
        }

        /// <summary>
        /// Сбрасывает режим любви для гостей
        /// </summary>
        public void resetLovedMode()
        {
            // Lifting loved mode lets a pic -1 guest raise gloom again, then restarts the
            // countdown; showHPTime takes one heart step immediately.
            checkGloomMode(true, this);

            _lovedMode = false;
            utils.UnityAdapter.visible(needResipies.lovedMode, false);

            showHPTime();
        }

        /// <summary>
        /// Сбрасывает счетчик гостья
        /// </summary>
        public static void resetGuestsCounter()
        {
            // After a reset the next guest gets id 1, the 1 s arrival, and ids that line up again
            // with monsterAt.
            _count = 0;
        }

        /// <summary>
        /// Subtracts 2 from hpTime, not below 0, and restarts the ticks. showHPTime adds one at
        /// once, so the net gain is one step; e.g. hpTime 4 becomes 2, frame 3 is drawn and hpTime
        /// ends at 3.
        /// </summary>
        private void heartsRecovery()
        {
            hpTime -= 2;
            if (hpTime < 0)
            {
                hpTime = 0;
            }

            showRecipePanel(1);
            //изменяем показатель HPTime         
            showHPTime();
        }

        /// <summary>
        /// A guest is a monster when its id appears in TKitchen.instance.monsterAt; its XML is the
        /// man node at the same list position as that monsterAt entry.
        /// </summary>
        private SpecialGuestInfo checkSpecialGuestAtThisId()
        {
            SpecialGuestInfo retVal = new SpecialGuestInfo
            {
                isUnknown = false,
                isMonster = false,
                guestXML = null
            };

            var guestPoses = utils.XmlDataAdapter.getChildrenOfType(TKitchen.instance.locXML["mans"], "man");
            for (int monsterIndex = 0; monsterIndex < TKitchen.instance.monsterAt.Count; monsterIndex++)
            {
                if (_id == TKitchen.instance.monsterAt[monsterIndex])
                {
                    retVal.isMonster = true;
                    retVal.monsterIndex = monsterIndex;

                    retVal.guestXML = guestPoses[monsterIndex];
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// True when the id is listed in TKitchen.instance.monsterAt.
        /// </summary>
        private bool isMonster(int guestId)
        {
            for (int i = 0; i < TKitchen.instance.monsterAt.Count; i++)
            {
                int monsterId = TKitchen.instance.monsterAt[i];

                if (guestId == monsterId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Abducts this guest: counts it as lost, shows the losing pose and alien vortex effects,
        /// and after 1700 ms on the shared timer shrinks it away and frees it.
        /// </summary>
        private void hideWithMonster()
        {
            // visitorsLost is raised before the continuation check below so that this loss counts
            // toward it.
            TKitchen.instance.visitorsLost++;
            itemRecepies = null;

            showRecipePanel(2);
            _tSounds.PlaySound(sound.SoundConstants.TIMER_CLOSE);

            gotoAnimation(1);

            if (utils.XmlDataAdapter.attrAsInt(TKitchen.instance.loc.location.xml, "time") == 0)
            {
                TKitchen.instance.mansCount--;
            }

            stop(showHPTime);

            enabledClient = false;

            needResipies.gameObject.SetActive(false);

            if (TKitchen.instance != null &&
                TKitchen.instance.possibleToLose != 0 &&
                TKitchen.instance.visitorsLost == TKitchen.instance.possibleToLose &&
                !TKitchen.instance.stay)
            {
                ((Kitchen.ITContinuationModel)_uiManager.showWindow(typeof(Kitchen.TContinuationWindow)).model).setData(false);
            }

            // An abducted guest counts as unsatisfied for gloom.
            checkGloomMode(false, this, false);

            // The front effect is drawn over the guest and the back vortex behind it, through
            // sibling order in the container.
            Transform alienFront = _library.createMovieClip("alienAbductionFront");
            Transform alienBack = _library.createMovieClip("alienVortexBack");

            alienFront.SetParent(_clientContainer);
            alienFront.localScale = new Vector3(0.65f, 0.65f);
            alienFront.localPosition = new Vector3(-23, 65);
            alienFront.SetAsLastSibling();

            alienBack.SetParent(_clientContainer);
            alienBack.localScale = Vector3.one;
            alienBack.localPosition = new Vector3(-23, -70);
            alienBack.SetAsFirstSibling();

            // The heart ticks were stopped above, so the shared timer is free for this phase.
            timer.setDelay(1700);
            timer.onTimer += hideWithMonsterAnimation;
            timer.start();
        }

        /// <summary>
        /// Squeezes the clip's x scale to 0 over 0.2 s, then frees the guest 500 ms later on the
        /// shared timer.
        /// </summary>
        private void hideWithMonsterAnimation(TimerEvent evt)
        {
            stop(hideWithMonsterAnimation);

            tween = _coroutineHost.StartCoroutine(
                        simpleTween(_clientClip.transform.localScale.x, 0, 0.2f,
                                    progress =>
                                    {
                                        _clientClip.transform.localScale = new Vector3(progress, _clientClip.transform.localScale.y);
                                    },
                                    () =>
                                    {
                                        timer.setDelay(500);
                                        timer.onTimer += type => { this.free(); };
                                        timer.start();
                                    })
                    );
        }

        /// <summary>
        /// Frame-driven linear tween. Each frame after the first it adds deltaTime, clamps it to
        /// the duration and reports Lerp(from, to, elapsed / duration); e.g. 0 to 1500 over 2 s
        /// reports 750 at 1 s. A zero duration skips progress and completes at once.
        /// </summary>
        private IEnumerator simpleTween(float from, float to, float duration, Action<float> progress, Action completed = null)
        {
            float elapsed = 0f;

            while (elapsed < duration)
            {
                yield return null;

                // While the shared pause flag is set, time does not advance, so every guest's
                // tween freezes in place.
                if (!_pause)
                {
                    elapsed += UnityEngine.Time.deltaTime;

                    if (elapsed > duration)
                    {
                        elapsed = duration;
                    }

                    float t = elapsed / duration;

                    float tempValue = Mathf.Lerp(from, to, t);
                    progress(tempValue);
                }
            }

            // completed runs only after the last progress call, with the final value already
            // applied.
            if (completed != null) completed();
        }

        /// <summary>
        /// Plays only when game animations are enabled; the stop is skipped while the tutorial is
        /// visible.
        /// </summary>
        private void startAndStopAnimation(bool animationStart)
        {
            if (animationStart && app.Game.instance.playGameAnimations)
                _clientClip.play();
            else
                if (!_tutorial.Visible)//костыль, чтобы была анимация в туторе
                _clientClip.stop();
        }

        /// <summary>
        /// Magician effect: a value of 0 restores every heart, a positive value restores that many,
        /// and negative values are ignored. Loved mode is set, so the countdown stays frozen
        /// afterward.
        /// </summary>
        public void magicianHeartsRecovery(int value)
        {
            if (value < 0)
                return;

            // e.g. hpTime 4 with value 3 gives 1, and with value 0 gives 0.
            hpTime -= value == 0 ? hpTime : value;
            hpTime = hpTime < 0 ? 0 : hpTime;
            _lovedMode = true;

            // Once the order is shown, only the hearts and pose are redrawn; before that, the
            // pending timer phase is dropped and the order is revealed at once.
            if (recipeState > 0)
            {
                stop(showHPTime);
                needResipies.hp_mc_gotoAndStop(5 - hpTime);
                gotoAnimation(5 - hpTime);
                showRecipePanel(1);
            }
            else
            {
                stop(showRecepies);
                showRecepies();
            }
        }

        /// <summary>
        /// Lifts the magician's freeze and restarts the countdown, which takes one heart step
        /// immediately.
        /// </summary>
        public void resetMagicianHearts()
        {
            _lovedMode = false;
            utils.UnityAdapter.visible(needResipies.lovedMode, false);
            stop(showHPTime);
            showHPTime();
        }

        /// <summary>
        /// Gets the counter.
        /// </summary>
        /// <value>The counter.</value>
        public static int count
        {
            get { return _count; }
        }

        /// <summary>
        /// Если у гостья есть бонус первыйчу (проверяет бонусы GuestXML и GuestSpecialXML)
        /// </summary>
        public void checkTouristBonus()
        {
            // Only guests with addtime, addсlients or addScroll, or unknown guests, can leave a
            // chest; unknown guests need addScroll.
            if (utils.XmlDataAdapter.attrAsInt(_xml, "addtime") <= 0 &&
                utils.XmlDataAdapter.attrAsInt(_xml, "addсlients") <= 0 &&
                utils.XmlDataAdapter.attrAsString(_xml, "addScroll") != "true" &&
                !_specialGuest.isUnknown)
            {
                return;
            }

            if (_specialGuest.isUnknown && utils.XmlDataAdapter.attrAsString(_specialGuest.guestXML, "addScroll") != "true")
            {
                return;
            }

            if (_specialGuest.isMonster)
            {
                return;
            }

            // Monster guests and stay mode never give chests.
            if (TKitchen.instance.stay)
            {
                return;
            }

            // addScroll turns the chest into a gold chest instead of a time or guest chest.
            bool scroll = _specialGuest.isUnknown ?
                utils.XmlDataAdapter.attrAsString(_specialGuest.guestXML, "addScroll") == "true" :
                utils.XmlDataAdapter.attrAsString(_xml, "addScroll") == "true";

            // Timed locations give a time chest only when TTimeCounter.win.time minus timeLeft /
            // 1000 is at least 30.
            if (utils.XmlDataAdapter.attrAsInt(TKitchen.instance.loc.location.xml, "time") > 0)
            {
                int timeLeft = TTimeCounter.win.timeLeft / 1000;

                if (TTimeCounter.win.time - timeLeft >= 30)
                {
                    rewardChest = new TRewardChest(utils.XmlDataAdapter.attrAsInt(_xml, "addtime"), scroll ? "gold" : "time", _container);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // In untimed locations the guest chest is skipped when the remaining mansCount is
                // no larger than the number of active seated guests.
                if (TKitchen.instance.mansCount < utils.XmlDataAdapter.attrAsInt(TKitchen.instance.locXML["mans"], "count"))
                {
                    int showedClients = 0;

                    for (int i = 0; i < placesMask.Length; i++)
                    {
                        TGuest client = placesMask[i];

                        if (client != null && client.activeClient)
                        {
                            showedClients++;
                        }
                    }

                    if (TKitchen.instance.mansCount <= showedClients)
                    {
                        return;
                    }
                }
                rewardChest = new TRewardChest(utils.XmlDataAdapter.attrAsInt(_xml, "addсlients"), scroll ? "gold" : "guest", _container);
            }

            if (TKitchen.instance != null)
            {
                // The chest is scaled by 100 on the reward layer and placed 30 right and 30 down
                // from the guest's seat position.
                rewardChest.movieClip.SetParent(TKitchen.instance.KitchenView.rewardLayer);
                rewardChest.movieClip.transform.localScale = Vector3.one * 100;

                Vector3 rewardPosition = ViewTransform.localPosition;
                rewardPosition.x += 30;
                rewardPosition.y -= 30;

                rewardChest.movieClip.localPosition = rewardPosition;
                // Chests go into the static rewardChests list shared by all guests.
                rewardChests.Add(rewardChest);
            }
        }
        /// <summary>
        /// Переводит игру в состояние уныния.
        /// </summary>
        /// <param name="activate">Если <c>true</c> (активировать), иначе <c>false</c>.</param>
        public void checkGloomMode(bool activate, TGuest gloomMaker, bool satisfied = true)
        {
            // Only a regular (not unknown, not monster) pic -1 guest toggles gloom, and only on an
            // actual change while the kitchen is not in loved mode.
            if (utils.XmlDataAdapter.attrAsInt(gloomMaker._xml, "pic") != -1)
            {
                return;
            }

            if (gloomMode == activate)
            {
                return;
            }

            if (TKitchen.instance.lovedYou)
            {
                return;
            }

            if (gloomMaker._specialGuest.isUnknown || gloomMaker._specialGuest.isMonster)
            {
                return;
            }

            gloomMode = activate;

            // Gloom stays on while another regular pic -1 guest still holds a seat.
            if (!gloomMode)
            {
                for (int i = 0; i < placesMask.Length; i++)
                {
                    TGuest client = placesMask[i];
                    if (client != null &&
                        client != gloomMaker &&
                        utils.XmlDataAdapter.attrAsInt(client._xml, "pic") == -1 &&
                        !client._specialGuest.isUnknown &&
                        !client._specialGuest.isMonster)
                    {
                        gloomMode = true;
                        return;
                    }
                }
            }

            // Other seated guests whose order is showing join or leave gloom; the rest only show
            // the first outline.
            for (int i = 0; i < placesMask.Length; i++)
            {
                TGuest client = placesMask[i];
                if (client != null && client != gloomMaker)
                {
                    if (client.activeClient && client.recipeState > 0)
                    {
                        if (gloomMode)
                        {
                            joiningIntoGloomMode(client);
                        }
                        else
                        {
                            salvationFromGloomMode(client, satisfied ? 10043 : 10043);
                        }
                    }
                    else
                    {
                        utils.UnityAdapter.visible(client.needResipies.color[0], true);
                    }
                }
            }
        }

        /// <summary>
        /// Переводит заказчика в состояние уныния
        /// </summary>
        /// <param name="guest">Заказчик у которого есть три уровня сердечек и который видим пользователю.</param>
        public void joiningIntoGloomMode(TGuest guest)
        {
            // Skips regular pic -1 guests, who cause gloom rather than suffer it.
            if (utils.XmlDataAdapter.attrAsInt(guest._xml, "pic") == -1 && !guest._specialGuest.isUnknown && !guest._specialGuest.isMonster)
                return;

            // The fast timeout is the normal one minus 4 s, and 1 s or less becomes 2 s; e.g. 8 s
            // gives 4 s, and 5 s gives 2 s.
            guest.guestOneHeartTimeoutFast = guest.guestOneHeartTimeout - GLOOM_MODE_DECREMENT;
            guest.guestOneHeartTimeoutFast = guest.guestOneHeartTimeoutFast <= 1f ? 2 : guest.guestOneHeartTimeoutFast;

            utils.UnityAdapter.visible(guest.needResipies.color[0], false);
            utils.UnityAdapter.visible(guest.needResipies.color[1], true);
            guest.needResipies.hp_mc_toGray();

            // Subtracting one before showHPTime, which adds one, keeps hpTime but redraws the
            // hearts and restarts the wait with the fast timeout.
            guest.stop(guest.showHPTime);
            guest.hpTime--;
            guest.hpTime = guest.hpTime < 0 ? 0 : guest.hpTime;
            guest.showHPTime();
        }

        /// <summary>
        /// Спасает заказчика из режима уныния.
        /// </summary>
        /// <param name="guest">Заказчик, который был в режиме уныния.</param>
        /// <param name="recoveryDishId">Id блюда, к-рое даст довольство заказчику и выведет его из боли и уныния.</param>
        public void salvationFromGloomMode(TGuest guest, int recoveryDishId)
        {
            // Restores the normal timeout, resolves and initialises a TItem with the given id,
            // recovers hearts through heartsRecovery and clears every gloom outline and the grey
            // filter.
            guest.guestOneHeartTimeoutFast = guest.guestOneHeartTimeout;

            _container.Resolve<itemsLib.TItem>().init(recoveryDishId, null, null);

            guest.heartsRecovery();

            utils.UnityAdapter.visible(guest.needResipies.color[0], false);
            utils.UnityAdapter.visible(guest.needResipies.color[1], false);
            utils.UnityAdapter.visible(guest.needResipies.color[2], false);
            guest.needResipies.hp_mc_resetFilter();
        }

        /// <summary>
        /// Полностью спасает клиентов, хвативших боли и уныния, от режима уныния
        /// </summary>
        public void salvationWithBoost()
        {
            // Only the boost clears gloom without checking which guests remain, and it restores
            // every other shown order.
            if (!gloomMode)
                return;

            gloomMode = false;

            for (int i = 0; i < placesMask.Length; i++)
            {
                TGuest client = placesMask[i];
                if (client != null &&
                    utils.XmlDataAdapter.attrAsInt(client._xml, "pic") != -1 &&
                    client.activeClient &&
                    client.recipeState > 0)
                {
                    salvationFromGloomMode(client, 10043);
                }
            }
        }

        /// <summary>
        /// Decides the man node for a spawn index. A non-pic -1 man returns null and the caller
        /// uses its own node. A pic -1 man is moved later when another regular pic -1 guest is
        /// seated or the 1-based index is in unknownAt or monsterAt.
        /// </summary>
        private static XmlNode checkBlondesPosition(int currentIndex, Engine.IRandom random)
        {
            XmlElement mansXML = TKitchen.instance.locXML["mans"];
            List<XmlNode> guestsList = utils.XmlDataAdapter.getChildrenOfType(mansXML, "man");

            // The index wraps over the location's man list.
            currentIndex = currentIndex % guestsList.Count;

            if (utils.XmlDataAdapter.attrAsInt(guestsList[currentIndex], "pic") != -1)
            {
                return null;
            }

            bool needChange = false;
            for (int i = 0; i < placesMask.Length; i++)
            {
                TGuest client = placesMask[i];
                if (client != null
                    && utils.XmlDataAdapter.attrAsInt(client._xml, "pic") == -1
                    && !client._specialGuest.isUnknown
                    && !client._specialGuest.isMonster)
                {
                    needChange = true;
                }
            }
            if (TKitchen.instance.unknownAt.IndexOf(currentIndex + 1) >= 0)
                needChange = true;

            if (TKitchen.instance.monsterAt.IndexOf(currentIndex + 1) >= 0)
                needChange = true;

            if (needChange)
            {
                XmlNode retVal = mansXML.ChildNodes[currentIndex].Clone();
                // Searches from the current index onward for a man with pic other than -1.
                // ReplaceChild moves that man into the current position and puts the clone further
                // down, changing the location XML itself, so later reads see the new order.
                for (int i = currentIndex; i < TKitchen.instance.xmlClientCount; i++)
                {
                    if (utils.XmlDataAdapter.attrAsInt(guestsList[i], "pic") != -1)
                    {
                        mansXML.ReplaceChild(guestsList[i], mansXML.ChildNodes[currentIndex]);
                        mansXML.ReplaceChild(retVal, mansXML.ChildNodes[i]);
                        needChange = false;
                        break;
                    }
                }

                // With no man to move, the clone is returned with pic replaced by random.Range(0,
                // 3).
                if (needChange)
                {
                    retVal.Attributes["pic"].Value = random.Range(0, 3).ToString();
                    return retVal;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs once after 1 s, releases its timer and switches the bubble to the unknown icon.
        /// </summary>
        private void changeToUnknownRecipe(TimerEvent evt)
        {
            if (unknownRecipeTimer != null)
            {
                unknownRecipeTimer.stop();
                unknownRecipeTimer.onTimer -= changeToUnknownRecipe;
                unknownRecipeTimer = null;
            }

            itemRecepies = _library.createObject<UnityEngine.Sprite>("unknown").getIcon();
            needResipies.SetClientDish(0);
        }

        /// <summary>
        /// Returns the order list itself, so changes made through it change the guest's order.
        /// </summary>
        public List<int> getDishId
        {
            get { return neededDishId; }
        }

        public GameObject NeedResipies
        {
            get { return needResipies.gameObject; }
        }

        /// <summary>
        /// The sound id is the monster id for monsters, the special XML pic for unknown guests and
        /// the guest XML pic otherwise; every matching entry in the sound list plays its named
        /// sound.
        /// </summary>
        private void checkGuestsSound(string soundName)
        {
            int guestID = utils.XmlDataAdapter.attrAsInt(_xml, "pic");
            guestID = _specialGuest.isMonster ? utils.ItemIds.MONSTER_GUEST : guestID;
            guestID = _specialGuest.isUnknown ? utils.XmlDataAdapter.attrAsInt(_specialGuest.guestXML, "pic") : guestID;

            for (int i = 0; i < _xmlClientSound.Count; i++)
            {
                XmlNode client = _xmlClientSound[i];
                if (guestID == utils.XmlDataAdapter.attrAsInt(client, "id"))
                {
                    string soundFile = utils.XmlDataAdapter.attrAsString(client, soundName);
                    _tSounds.PlaySound(soundFile);
                }
            }
        }

        /// <summary>
        /// Resolves a fresh TItem from the container and initialises it with the given id.
        /// </summary>
        public itemsLib.TItem newTItem(int itemId)
        {
            itemsLib.TItem item = _container.Resolve<itemsLib.TItem>();
            item.init(itemId);
            return item;
        }

        /// <summary>
        /// Scans the seats for visible guests and keeps the one with the lowest countHeart; the
        /// first visible guest is the starting candidate and ties keep the earlier seat.
        /// </summary>
        public static void SetHighlightGuestStatus(bool status)
        {
            TGuest lowestHpGuest = null;
            foreach (var item in placesMask)
            {
                if (item != null && item.IsVisible)
                {
                    if (lowestHpGuest == null)
                        lowestHpGuest = item;

                    if (item.needResipies.countHeart < lowestHpGuest.needResipies.countHeart)
                        lowestHpGuest = item;
                }
            }
        }

        /// <summary>
        /// Special-guest data for one guest, built by checkSpecialGuestAtThisId; guestXML is the
        /// man node used for the view, timeout and order.
        /// </summary>
        private class SpecialGuestInfo
        {
            public XmlNode guestXML;

            public bool isUnknown;
            public int unknownIndex;
            public bool unknownShowFirst;

            public bool isMonster;
            public int monsterIndex;
        }
        /// <summary>
        /// Hearts already lost when an order is revealed; a value above 0 also makes the order
        /// appear without the XML time wait.
        /// </summary>
        public static int newGuestHP = 0;
        /// <summary>
        /// Tourist chests created by any guest, collected in one static list.
        /// </summary>
        public static List<TRewardChest> rewardChests = new List<TRewardChest>();
    }
}
