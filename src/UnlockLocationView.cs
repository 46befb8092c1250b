/*
 * Nested prefab whose spawned copy holds a security guard blocking the way to the next map. When
 * the copy is created, the guard's click is wired to open the blockpost window, its labels are
 * filled, and it is shown only when the player has reached the zone's top or finished the map.
 * Injected services must be set before Awake, because the base class spawns the copy and calls
 * instanceUpdated there.
 */
using app;
using Engine;
using mapLib;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using utils;
using Zenject;
using Models;
using UBootstrap.Webp;
using Facebook.Unity;
using Net;
using Engine.Localization;
using Kitchen;
using LitJson;

public class UnlockLocationView : NestedPrefab {
    private SecurityGuardView _guard;

    const string IDLE = "idle";
    const string CLOSED = "closed";
    const string OPENED = "open";

    [Inject] private readonly IUIManager _uiManager = null;
    [Inject] private readonly ILocalization _locale = null;
    [Inject] private readonly IServerFacade _serverFacade = null;
    [Inject] private readonly TMapNavigator _mapNavigator = null;
    [Inject] private readonly ICoroutineHost _coroutineHost = null;

    private UnlockLocation _location;

	protected override void instanceUpdated() {
        _guard = instance.GetComponentInChildren<SecurityGuardView>();
        _guard.OnClick += showUnlockEpisodeWindow;
        _guard.animator.ResetAnimators();
        _guard.animator.PlayCurrentAnimator(IDLE, false);
        // The price equals the map's location count, the same value IsStarsEnough compares star
        // keys against.
        _guard.unlockPriceLabel.text = _mapNavigator.currentMap.locations.Count.ToString();
        _guard.tooltipLabel.text = _locale["BYE_POST"];
        bool isActivePost = false;
        // Floor holding the user's highest open level; reaching floorsTo or playing the last
        // location activates the post.
        TFloor floor = _mapNavigator.currentMap.playerZone.getFloorByLevel(_mapNavigator.currentMap.getLevel(Game.instance.user.maxOpenLevelId));
        if (floor != null && floor.id >= _mapNavigator.currentMap.playerZone.floorsTo) {
            isActivePost = true;
        } else if (_mapNavigator.currentMap.locations[_mapNavigator.currentMap.locations.Count - 1].isPlayed) {
            isActivePost = true;
        }
		// Map 14 and maps below maxEnabledMap always hide the guard, overriding the checks above.
		if(_mapNavigator.currentMapId==14) {
            isActivePost = false;
        } 
        if (_mapNavigator.currentMapId < _mapNavigator.maxEnabledMap) {
            isActivePost = false;
        }
        _guard.gameObject.SetActive(isActivePost);
    }

    public SecurityGuardView GuardViewData {
        get { return _guard; }
    }

    public bool IsStarsEnough() {
        return Game.instance.user.starKeys >= _mapNavigator.currentMap.locations.Count;
    }
    
    void showUnlockEpisodeWindow() {
        if(_uiManager.findWindow(typeof(TStopBlockpostWindow))==null) {
            // Opens the window only once, passing the next map id.
            _uiManager.showWindow(typeof(TStopBlockpostWindow), -1, null, true).setData(new object[] { _mapNavigator.maxEnabledMap + 1 });
        }
    }

    public void connect(UnlockLocation location) {
        _location = location;
        _location.OnChanged += onChangeHandler;
    }

    private void onChangeHandler(string type, object arg2, object arg3) {
    }
    void OnDestroy() {
        if (_location != null)
            _location.OnChanged -= onChangeHandler;

        _guard.OnClick -= showUnlockEpisodeWindow;

    }
}
