/*
 * Drives the in-game booster buttons by keeping observable counts and enabled flags in step with
 * the user's booster items. Start fills the counts for every booster listed in the game XML, then
 * subscribes to each matching item so that any "count" change re-reads all of them; OnDestroy
 * removes the same handlers. A press maps the button name to an item id and buys the booster when
 * its count is zero, otherwise uses it. Using or buying pauses the game and kitchen, and callbacks
 * unpause them once the server reply, animation window or purchase flow ends. Every observable
 * setter reports a real change through OnChanged as field name, old value and new value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using app;
using Engine;
using Engine.Bindings;
using Engine.Localization;
using itemsLib;
using Kitchen;
using kitchenLib;
using Models;
using Net;
using Server;
using UnityEngine;
using XmlData;
using Xmls;
using Zenject;
using utils;

public class IngameBoosterPanel : MonoBehaviour,IObservable,ISourceProvider
{
    [Inject] private IMUser _user;
    [Inject] private IUIManager _uiManager;
    [Inject] private GameXmlWrapper _gameXml;
    [Inject] private ILog _log;
    [Inject] private ILocalization _localization;
    [Inject] private IServerFacade _serverFacade;
    [Inject] private Engine.Time.ITimersManager _timersManager;
    [Inject] private DiContainer _container;

    /// <summary>
    /// Cleared when the server confirms a heart blast use; OnDestroy sets it back to true.
    /// </summary>
    public static bool oneTutorOnly = true;

//  обучалка на первой найденной кнопке
    [SerializeField] private GameObject _firstTutorMask;
    public GameObject firstTutorMask
    {
        get { return _firstTutorMask; }
    }
//  обучалка, на втоорой найденной кнопке
    [SerializeField] private GameObject _secondTutorMask;
    public GameObject secondTutorMask
    {
        get { return _secondTutorMask; }
    }
//  обучалка, на 3-ей найденной кнопке
    [SerializeField] private GameObject _thirdTutorMask;
    public GameObject thirdTutorMask
    {
        get { return _thirdTutorMask; }
    }

    /// <summary>
    /// showCantBuyItemTooltip hides all three of these before showing one, so only one tooltip is
    /// visible at a time.
    /// </summary>
    public BoosterTooltip tooltipInstantDish;
    public BoosterTooltip tooltipInstantCook;
    public BoosterTooltip tooltipHeartBlast;

    /// <summary>
    /// Handle to the running showTooltip coroutine, kept so a new tooltip can stop it and restart
    /// the two-second hide.
    /// </summary>
    private Coroutine _hideTooltipCoroutine;

    /// <summary>
    /// Kept so OnDestroy removes the handlers from exactly the items that Start subscribed to.
    /// </summary>
    private List<MItem> _subscribedItems;

    private Engine.Time.Timer _timer;
    
    private int _instantCookDuration;

    public Action<string, object, object> OnChanged { get; set; }

    public const string field_isInstantCookActive = "isInstantCookActive";
    private bool _isInstantCookActive;
    public bool isInstantCookActive
    {
        get { return _isInstantCookActive; }
        set
        {
            // Assigning an equal value is ignored, so checkBoosterButtons can re-set every count
            // on each item change without notifying listeners; for example, setting
            // heartBlastCount to 3 when it is already 3 sends nothing.
            if (_isInstantCookActive != value)
            {
                bool oldValue = _isInstantCookActive;
                _isInstantCookActive = value;
                WindowModelHelper.safeCall(OnChanged, field_isInstantCookActive, oldValue, _isInstantCookActive);
            }
        }
    }

    public const string field_instantCookProgress = "instantCookProgress";
    private float _instantCookProgress;
    public float instantCookProgress
    {
        get { return _instantCookProgress; }
        set
        {
            if (_instantCookProgress != value)
            {
                float oldValue = _instantCookProgress;
                _instantCookProgress = value;
                WindowModelHelper.safeCall(OnChanged, field_instantCookProgress, oldValue, _instantCookProgress);
            }
        }
    }

    public const string field_instantDishCount = "instantDishCount";
    private int _instantDishCount;
    public int instantDishCount
    {
        get { return _instantDishCount; }
        set
        {
            if (_instantDishCount != value)
            {
                int oldValue = _instantDishCount;
                _instantDishCount = value;
                WindowModelHelper.safeCall(OnChanged, field_instantDishCount, oldValue, _instantDishCount);
            }
        }
    }

    public const string field_instantCookCount = "instantCookCount";
    private int _instantCookCount;
    public int instantCookCount
    {
        get { return _instantCookCount; }
        set
        {
            if (_instantCookCount != value)
            {
                int oldValue = _instantCookCount;
                _instantCookCount = value;
                WindowModelHelper.safeCall(OnChanged, field_instantCookCount, oldValue, _instantCookCount);
            }
        }
    }

    public const string field_extraTipsCount = "extraTipsCount";
    private int _extraTipsCount;
    public int extraTipsCount
    {
        get { return _extraTipsCount; }
        set
        {
            if (_extraTipsCount != value)
            {
                int oldValue = _extraTipsCount;
                _extraTipsCount = value;
                WindowModelHelper.safeCall(OnChanged, field_extraTipsCount, oldValue, _extraTipsCount);
            }
        }
    }

    public const string field_heartBlastCount = "heartBlastCount";
    private int _heartBlastCount;
    public int heartBlastCount
    {
        get { return _heartBlastCount; }
        set
        {
            if (_heartBlastCount != value)
            {
                int oldValue = _heartBlastCount;
                _heartBlastCount = value;
                WindowModelHelper.safeCall(OnChanged, field_heartBlastCount, oldValue, _heartBlastCount);
            }
        }
    }

    /// <summary>
    /// The enabled flags raise no OnChanged; refreshBoosterButtons alone sets them, as count
    /// greater than zero.
    /// </summary>
    private bool _extraTipsEnabled;
    public bool extraTipsEnabled
    {
        get { return _extraTipsEnabled; }
    }

    private bool _instantCookEnabled;
    public bool instantCookEnabled
    {
        get { return _instantCookEnabled; }
    }

    private bool _heartBlastEnabled;
    public bool heartBlastEnabled
    {
        get { return _heartBlastEnabled; }
    }

    private void Start()
    {
        // Counts are filled before any item is subscribed, so the panel starts with current
        // values.
        checkBoosterButtons();

        _subscribedItems = new List<MItem>();
        XmlNodeList allBoostersData = _gameXml.getAllBoosters();
        for (int i = 0; i < allBoostersData.Count; i++)
        {
            // The list is built in the same order as the XML nodes, one entry per booster.
            var item = _user.items.find(XmlDataAdapter.attrAsInt(allBoostersData[i], "id"));
            _subscribedItems.Add(item);
            item.OnChanged += itemCountChanged;
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < _subscribedItems.Count; i++)
        {
            MItem item = _subscribedItems[i];
            item.OnChanged -= itemCountChanged;
        }
        // Resets the static flag so the next panel instance starts with it set.
        oneTutorOnly = true;
    }

    private void Update()
    {
        pausePanelHandler();
    }

    private void itemCountChanged(string field, object oldVal, object newVal)
    {
        // Only "count" changes trigger a refresh, and the refresh re-reads every booster, not just
        // the one that changed.
        if (field == "count")
        {
            checkBoosterButtons();
        }
    }

    /// <summary>
    /// Mirrors the kitchen pause onto _timer each frame: it pauses the timer only when it is
    /// started and running, and resumes it only when paused. With no kitchen instance nothing
    /// changes.
    /// </summary>
    private void pausePanelHandler()
    {
        if (kitchenLib.TKitchen.instance == null)
            return;

        if (kitchenLib.TKitchen.instance.paused)
        {
            if (_timer != null && _timer.isStarted && !_timer.isPaused)
                _timer.pause();
        }
        else
        {
            if (_timer != null && _timer.isPaused)
                _timer.resume();
        }
    }

    #region INGAME_BOOSTER

    /// <summary>
    /// Unknown names give -1 from boosterIdFromName, which logs the error, so the press does
    /// nothing; a count of zero sends the player to the purchase flow instead of using the booster.
    /// </summary>
    public void ingameBoosterPressed(string boosterName)
    {
        var boosterId = boosterIdFromName(boosterName);
        if (boosterId >= 0)
        {
            var boost = _user.items.find(boosterId);
            if (boost.count == 0)
                ingameBoosterBuy(boost);
            else
                ingameBoosterUse(boost);
        }
    }

    /// <summary>
    /// Codes other than heart blast and extra tips fall through the switch and do nothing.
    /// </summary>
    public void ingameBoosterUse(MItem boost)
    {
        switch (boost.code)
        {
            case ItemIds.HEART_BLAST:
                useHeartBlast(boost);
                break;

            case ItemIds.EXTRA_TIPS:
                // Extra tips already active in the kitchen means the press is ignored, so the item
                // is not spent twice.
                if (TKitchen.instance.extraTips)
                    return;
                TKitchen.instance.UseExtraTipsBooster();
                // The use is recorded through SItem and saved right after the kitchen applies the
                // booster.
                SItem set = new SItem();
                set.useItems(ItemIds.EXTRA_TIPS.ToString());
                set.save();
                break;
        }
    }

    private void useHeartBlast(MItem boost)
    {
        // Skipped while the kitchen's lovedYou flag is already set.
        if (TKitchen.instance.lovedYou)
            return;

        // The game stays paused from the request until the animation window's callback decides the
        // final pause state.
        setPause(true);
        _serverFacade.itemsUse((res) =>
        {
            oneTutorOnly = false;
            // Decrementing the local count fires the item's OnChanged, which in turn refreshes the
            // button counts through itemCountChanged.
            boost.count--;
            _uiManager.showWindow(typeof (BonusElementAnimationWindow),
                -1, (sender, res2) =>
                {
                    TKitchen.instance.hpMax(null);
                    // The guard adds the boosterHearts quest entry only once, with a count of 1,
                    // however many heart blasts are used.
                    if (!TKitchen.instance.IngameQuestUpdateDatas.ContainsKey(QuestName.boosterHearts))
                        TKitchen.instance.IngameQuestUpdateDatas.Add(QuestName.boosterHearts, new QuestUpdateData()
                        {
                            QuestName = QuestName.boosterHearts,
                            QuestCount = 1,
                        }); 

                    var kitchenWindow = _uiManager.findWindow(typeof (PauseWindow));
                    // Stays paused if a PauseWindow is open at that moment, otherwise play
                    // resumes.
                    setPause(kitchenWindow != null);
                }, true).setData(new object[] { new XmlNode[] { boost.boosterXml } });
        }, null, boost.code.ToString());

    }

    private void setPause(bool pause)
    {
        // One chained assignment sets the game and kitchen pause flags to the same value.
        app.Game.instance.paused = kitchenLib.TKitchen.instance.paused = pause;
    }

    private int boosterIdFromName(string boosterName)
    {
        switch (boosterName)
        {
            case "extraTips":
                return ItemIds.EXTRA_TIPS;
            case "heartBlast":
                return ItemIds.HEART_BLAST;
            default:
                _log.logErrorFormat("unknown booster name: name={0}", new object[]
                {
                    boosterName
                });
                return -1;
        }
    }

    /// <summary>
    /// The game and kitchen are paused while the purchase flow is open. A Buy is resolved from the
    /// container on each call, and the item data is built from the booster's XML with "pack". On
    /// success the game is unpaused and the counts are refreshed; on failure it is only unpaused.
    /// </summary>
    private void ingameBoosterBuy(MItem boostM)
    {
        setGameStatus(true);
        ItemData item = new ItemData(_gameXml.getBoosterItem(boostM.code), _localization, "pack");
        item.item = boostM;
        _container.Resolve<buy.Buy>().item(item, () =>
        {
            setGameStatus(false);
            checkBoosterButtons();
        }, () => { setGameStatus(false); });
    }

    private void setGameStatus(bool status)
    {
        // The kitchen flag is written only when a kitchen instance exists; the game flag is always
        // written.
        if (kitchenLib.TKitchen.instance != null)
        {
            kitchenLib.TKitchen.instance.paused = status;
        }
        app.Game.instance.paused = status;
    }
    private void checkBoosterButtons()
    {
        XmlNodeList allBoostersData = _gameXml.getAllBoosters();
        for (int i = 0; i < allBoostersData.Count; i++)
        {
            refreshBoosterButtons(XmlDataAdapter.attrAsInt(allBoostersData[i], "id"));
        }
    }

    private void refreshBoosterButtons(int id)
    {
        // The count is read for every id, but only heart blast and extra tips update properties;
        // other ids change nothing.
        var boosterCount = _user.items.find(id).count;
        switch (id)
        {
            case ItemIds.HEART_BLAST:
                heartBlastCount = boosterCount;
                _heartBlastEnabled = (boosterCount > 0);
                break;

            case ItemIds.EXTRA_TIPS:
                extraTipsCount = boosterCount;
                _extraTipsEnabled = (boosterCount > 0);
                break;
        }
    }

    private void cantBuy(MItem boostM)
    {
        showCantBuyItemTooltip(boostM);
    }

    #endregion

    #region Tooltip

    /// <summary>
    /// Does nothing if the chosen tooltip is already showing. Otherwise it sets the tooltip's open
    /// level from the item's LevelStart, stops any pending hide, hides all tooltips and starts a
    /// fresh two-second show.
    /// </summary>
    private void showCantBuyItemTooltip(MItem item)
    {
        BoosterTooltip tooltip = null;

        switch (item.code)
        {
            case ItemIds.HEART_BLAST:
                tooltip = tooltipHeartBlast;
                break;
        }

        if (tooltip.gameObject.activeSelf)
            return;

        tooltip.boosterOpenLevel = item.xml.LevelStart;

        if (_hideTooltipCoroutine != null)
            StopCoroutine(_hideTooltipCoroutine);

        tooltipInstantDish.gameObject.SetActive(false);
        tooltipInstantCook.gameObject.SetActive(false);
        tooltipHeartBlast.gameObject.SetActive(false);

        _hideTooltipCoroutine = StartCoroutine(showTooltip(tooltip));
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time. The handle is cleared once the tooltip hides, so a
    /// later call has nothing to stop.
    /// </summary>
    private IEnumerator showTooltip(BoosterTooltip tooltip)
    {
        tooltip.gameObject.SetActive(true);

        yield return new WaitForSeconds(2.0f);

        tooltip.gameObject.SetActive(false);

        _hideTooltipCoroutine = null;
    }

    #endregion
    /// <summary>
    /// Bindings receive the panel itself for "self", and null for any other name.
    /// </summary>
    public object getSource(string name)
    {
        if (name == "self")
        {
            return this;
        }
        return null;
    }
}
