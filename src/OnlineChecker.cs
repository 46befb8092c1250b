/*
 * Runs the callback only when both the game's online flag and the reachability check report
 * online. Otherwise it can open the no-connection window and runs the offline callback. init must
 * come first.
 */
using System;
using Engine;
using Engine.Net;
using Kitchen;

public static class OnlineChecker {

    private static IUIManager _uiManager;
    private static IReachability _reachability;

    public static void init(IUIManager uiManager, IReachability reachability){
        _uiManager = uiManager;
        _reachability = reachability;
    }

    public static void checkOnline(Action callbackAction, bool showWindow = true, Action offlineCallback = null) {
        if (app.Game.instance.isOnline && _reachability.isOnline()) {
            callbackAction();
        }
        else {
            if (showWindow) {
			    // The window's only data item is the raw reachability result, which can be true
			    // when only the game flag was offline.
			    _uiManager.showWindow(typeof(NoConnectionWindow), WINDOW_DEPTH.WINDOW_4, null, true).setData(new object[]{_reachability.isOnline()});
            }
            if (offlineCallback != null) {
                offlineCallback();
            }
        }
    }
}
