/*
 * Keeps locally stored game progress in step with the server by sending it on a repeating
 * coroutine timer and on some game events. Construct subscribes to game and logout events, and
 * init starts the timer. Each tick calls restartSyncTime, which starts the next wait and sends
 * when canSend allows. onSyncComplete then either applies the server's data and revision, stores
 * only the revision, or opens a merge popup where the player keeps the server copy or the local
 * copy. The change flag in LocalDataManager, together with the flags and the timer field here, is
 * what these paths share.
 */
using System;
using System.Collections;
using Engine;
using UnityEngine;
using Zenject;
using LitJson;
using Engine.Guid;
using Engine.Net;
using Facebook.Unity;
using Kitchen;
using Models;
using Net;
using Social;
using utils;
using app;

namespace Server
{
public class SyncProgressManager : ISyncProgressManager
{
    /// <summary>
    /// These events are static, so subscribers attach to the class rather than to one instance.
    /// </summary>
    public static event SyncProgressManagerEvent onProgressUpdate;
    public static event SyncProgressManagerErrorEvent onError;
    public static event SyncProgressManagerUiUpdateEvent onProgressUiUpdate;

    private const string TAG_USER_DATA = "ud";
    private const string TAG_PROGRESS = "p";
    private const string TAG_LEVEL = "c";
    private const string TAG_REVISION = "r";
    private const string TAG_STATUS = "s";

    /// <summary>
    /// These are the values of status field "s" in a reply that carries user data. Any other value
    /// applies nothing.
    /// </summary>
    private const int STATUS_OK = 1;
    private const int STATUS_MERGE = 2;
    private const int STATUS_SWITCH = 3;
    private const int DEBUG_MODE = 0;

    private IServerFacade _serverFacade;
    private FlashVars _flashVars;
    private ICoroutineHost _coroutineProvider;
    private ILog _log;
    private IUIManager _uiManager;
    private IUserGuidProvider _guidProvider;
    private IHTTPService _httpService;

    /// <summary>
    /// Seconds between timer ticks. It starts at the minimum and is later read from flash vars,
    /// clamped to that same minimum.
    /// </summary>
    private int _syncTime = AppConstants.TIME__MINIMUM_TO_SYNC_PROGRESS;

    private bool _isPlaying;
    /// <summary>
    /// Set only on flashVarsUpdated, so canSend is false and ticks send nothing until the first
    /// flash vars update arrives.
    /// </summary>
    private bool _zeroPackageSent;
    private bool _isLevelEndSyncEnabled;
    /// <summary>
    /// False only for the single resend after the player picks local progress in the merge popup.
    /// </summary>
    private bool _isSid = true;
    private Coroutine _timerCoroutine;

    [Inject]
    public void Construct(ILog log,
        IServerFacade serverFacade,
        FlashVars flashVars,
        ISocialManager sManager,
        ICoroutineHost coroutineProvider,
        IUIManager uiManager,
        IUserGuidProvider guidProvider,
        IHTTPService httpService)
    {
        Game.instance.OnChanged += onFlashVarsUpdateHandler;
        SocialManager.OnLogout += onLogoutHandler;

        _log = log;
        _serverFacade = serverFacade;
        _flashVars = flashVars;
        _httpService = httpService;
        _coroutineProvider = coroutineProvider;
        _uiManager = uiManager;
        _guidProvider = guidProvider;
    }

    private void onFlashVarsUpdateHandler(string type, object arg2, object arg3)
    {
        switch (type)
        {
            case "flashVarsUpdated":
                // Records whether this update carried user data. The flag is reported with the
                // next revision-only reply and cleared by any reply or error.
                _userDataWasUpdated = arg2 != null && arg2 is bool && (bool)arg2;
                // int.Parse on the string form throws on a non-integer config value before the
                // timer is touched. For the level-end switch, only a value of 1 turns syncing on.
                _syncTime = int.Parse(_flashVars.getVar(FlashVars.SECONDS_TO_MARGE_PROGRESS, 30).ToString());
                _isLevelEndSyncEnabled = (int.Parse(_flashVars.getVar(FlashVars.MERGE_AFTER_LVL_END).ToString()) == 1);

                if (_syncTime < AppConstants.TIME__MINIMUM_TO_SYNC_PROGRESS)
                    _syncTime = AppConstants.TIME__MINIMUM_TO_SYNC_PROGRESS;

                // updateTimerDelay starts a wait that restartSyncTime replaces right away, leaving
                // a single timer counted from now with the new delay.
                updateTimerDelay();
                // Marks progress as changed and opens canSend, so the restartSyncTime call below
                // sends at once when the player is online, outside a level and holding a session.
                LocalDataManager.progressDataChanged = _zeroPackageSent = true;
                restartSyncTime();
                break;
            case "INGAME_START":
                onLevelStart();
                break;
            case "INGAME_END":
                onLevelEnd();
                break;
            case "BUILDING_COLLECT_INCOME":
                // Sends directly without the canSend checks, so this runs even during a level or
                // when progress is unchanged.
                trySynchronizeProgress();
                break;
        }
    }

    private void updateTimerDelay()
    {
        if (_timerCoroutine != null)
        {
            _coroutineProvider.StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;
        }

        _timerCoroutine = _coroutineProvider.StartCoroutine(syncTimer(_syncTime));
    }

    private IEnumerator syncTimer(int delayTime)
    {
        // Each coroutine waits once and ends in onTicHandler, which starts the next wait through
        // restartSyncTime; together they form the repeating loop.
        yield return new WaitForSeconds(delayTime);
        onTicHandler();
    }

    private void onLevelStart()
    {
        // While this is true, canSend blocks timed sends, but direct sends from building income
        // and the merge resend still go out.
        _isPlaying = true;
    }

    private void onLevelEnd()
    {
        _isPlaying = false;
        if (_isLevelEndSyncEnabled)
            restartSyncTime();
    }

    private void onLogoutHandler()
    {
        // With no timer running this returns early and leaves level-end sync as it was. Otherwise
        // the loop stays stopped until restartSyncTime or init runs again.
        if (_timerCoroutine == null) return;

        _coroutineProvider.StopCoroutine(_timerCoroutine);
        _timerCoroutine = null;
        _isLevelEndSyncEnabled = false;
    }

    public void init()
    {
        _timerCoroutine = _coroutineProvider.StartCoroutine(syncTimer(_syncTime));
    }

    private void onTicHandler()
    {
        restartSyncTime();
    }

    private void restartSyncTime()
    {
        // The timer restarts before any send, so the next tick comes a full _syncTime after this
        // call.
        if (_timerCoroutine != null)
        {
            _coroutineProvider.StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;
            _timerCoroutine = _coroutineProvider.StartCoroutine(syncTimer(_syncTime));
        }
        else
        {
            init();
        }

        if (canSend) trySynchronizeProgress();
    }

    private bool canSend
    {
        get
        {
            return Game.instance.isOnline &&
                   LocalDataManager.progressDataChanged &&
                   _zeroPackageSent &&
                   !_isPlaying &&
                   !string.IsNullOrEmpty(_httpService.session);
        }
    }

    private void trySynchronizeProgress()
    {
        // The flag is cleared before the request, so edits made while it is in flight set it again
        // and go out on a later tick. A failed request does not set it back.
        LocalDataManager.progressDataChanged = false;

        var progressData = LocalDataManager.getProgress();
        var currentLevel = LocalDataManager.getDataByKey(TAG_PROGRESS, TAG_LEVEL);
        var progressRevision = LocalDataManager.getRevision();
        // The level is read at progress key p, entry c; with no value there the server gets "0".
        var clientLevel = "0";
        if (currentLevel != null)
            clientLevel = currentLevel.ToString();

        _serverFacade.syncProgress(onSyncComplete, onSyncError, progressData, clientLevel, progressRevision,
            _guidProvider.getGuid(), DEBUG_MODE, _isSid);
        // Reset after every send, so a false value set by the merge popup applies to one request
        // only.
        _isSid = true;
    }

    bool _userDataWasUpdated = false;

    private void onSyncError(string obj) 
    { 
        _userDataWasUpdated = false;
        onError(obj);
    }

    private void onSyncComplete(object obj)
    {
        var jd = obj as JsonData;
        _log.log("[ PROGRESS SYNC SUCCESS ]");

        // A reply with "ud" carries server user data and a status. Without it, the server returns
        // only a new revision.
        if (JsonDataAdapter.hasOwnProperty(jd, TAG_USER_DATA))
        {
            _log.log("[ PROGRESS RESPONSE ] :: " + jd[TAG_USER_DATA].ToJson());

            switch ((int)jd[TAG_STATUS])
            {
                case STATUS_OK:
                    updateUserProgress(jd[TAG_USER_DATA]);
                    LocalDataManager.setRevision(jd[TAG_REVISION].ToString());
                    break;
                case STATUS_MERGE:
                    // The timer stops so no timed sync runs while the popup is open;
                    // processMergeWindow restarts it.
                    if (_timerCoroutine != null)
                    {
                        _coroutineProvider.StopCoroutine(_timerCoroutine);
                        _timerCoroutine = null;
                    }

                    _coroutineProvider.StartCoroutine(processMergeWindow(jd));
                    break;
                case STATUS_SWITCH:
                    updateUserProgress(jd[TAG_USER_DATA]);
                    LocalDataManager.setRevision(jd[TAG_REVISION].ToString());
                    break;
            }
        }
        else 
        {
            _log.log("[ PROGRESS RESPONSE ] :: " + jd.ToJson());
            LocalDataManager.setRevision(jd["r"].ToString());
            onProgressUpdate(_userDataWasUpdated);
        }

        // Cleared after every reply, including a merge reply, whose popup finishes later.
        _userDataWasUpdated = false;
    }

    private IEnumerator processMergeWindow(JsonData response)
    {
        // The popup figures come from the server object at ud.u: ul for the unlock count, g for
        // gold and m for premium. A ul that is not an array counts as empty.
        var cloudUserData = response[TAG_USER_DATA]["u"];
        var lastUnlockedLocationIndex = -1;
        if (JsonDataAdapter.hasOwnProperty(cloudUserData, "ul"))
        {
            var val = cloudUserData["ul"];
            if (!val.IsArray)
            {
                val = new JsonData();
                val.SetJsonType(JsonType.Array);
            }

            MUserParsingHelper.unlockCountSet(val.toArray(), out lastUnlockedLocationIndex);
        }

        // CurrentLocation is one past the last unlocked index: an index of 2 shows location 3, and
        // with no ul the index stays -1, which shows as 0.
        var mergePopupData = new MergePopupData
        {
            CurrentLevel = (int)response[TAG_USER_DATA][TAG_PROGRESS][TAG_LEVEL],
            CurrentLocation = lastUnlockedLocationIndex + 1,
            GoldAmount = (int)cloudUserData["g"],
            PremAmount = (int)cloudUserData["m"]
        };

        MergePopupModel.Result popupResult = null;
        var window = _uiManager.showWindow(typeof(MergePopupWindow), WINDOW_DEPTH.WINDOW_4,
            (sender, result) => { popupResult = result as MergePopupModel.Result; }).setData(mergePopupData);
        yield return window;

        // The server revision is stored whichever option the player picks, so the local-choice
        // resend goes out against it.
        LocalDataManager.setRevision(response[TAG_REVISION].ToString());

        switch (popupResult.type)
        {
            case "RESULT_ONLINE":
                //update progress from new online data
                updateUserProgress(response[TAG_USER_DATA]);
                break;
            case "RESULT_LOCAL":
                //send local progress to save
                _isSid = false;
                LocalDataManager.setUsdData((string)response[TAG_USER_DATA]["u"]["usd"]);
                trySynchronizeProgress();
                break;
        }

        // Both choices reset quests and restart the timer stopped when the merge began.
        // restartSyncTime sends again only if progress changed since the flag was last cleared.
        QuestsManager.Instance.QuestsManagerReset(true);
        restartSyncTime();
    }

    private void updateUserProgress(JsonData userProgress)
    {
        // Writes the server data into LocalDataManager, the progress first and then the ai part,
        // before handing both events to the helper's post-update checks.
        LocalDataManager.updateProgress(userProgress);
        LocalDataManager.updateAi(userProgress);
        ProgressManagerHelper.checkAfterProgressUpdate(userProgress, onProgressUpdate, onProgressUiUpdate);
        var mapWindow = _uiManager.findWindow(typeof(WorldMapWindow));
        // The world map refreshes only when its window is open and its model is already
        // initialized.
        if (mapWindow != null && ((IWorldMapModel)mapWindow.model).initialized)
        {
            ((IWorldMapModel)mapWindow.model).RefreshModule();
        }
    }

}
}
