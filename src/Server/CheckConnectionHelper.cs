/*
 * Keeps a reachable or unreachable flag for the game server and reports changes through OnChanged.
 * Construct must run before init, because it reads the host URL that the polling coroutine pings.
 * init seeds the flag from the device's online state and starts a coroutine that pings the host
 * after PING_TIME passes with no activity. It also hooks every HTTP server response to mark the
 * server reachable and restart that wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine;
using Engine.Net;
using Engine.Time;
using UnityEngine;
using UnityEngine.Networking;

namespace Server
{

    public class CheckConnectionHelper : ICheckConnectionHelper
    {
        public static event ConnectionHelperEvent onConnectionChaged;

        /// <summary>
        /// Idle interval before a ping, compared against differences between ITime.getTimer values.
        /// </summary>
        private const int PING_TIME = 10 * 1000;

        private const int SERVER_RESPONSE_DELAY = 1;

        private string _host = "";

        private ITime _time;

        private ILog _log;

        private ICoroutineHost _coroutineHost;

        private FlashVars _flashVars;

        private IHTTPService _httpService;

        private IReachability _reachability;

        private string _currentConnectionType;

        private bool _isServerReachable;

        /// <summary>
        /// Timer value of the last ping or server response; both paths reset it.
        /// </summary>
        private int _lastCheckTime;

        public Action<string, object, object> OnChanged { get; set; }

        public bool isServerReachable { get { return _isServerReachable; } }


        [Zenject.Inject]
        public void Construct(ILog log, ITime time, ICoroutineHost coroutineHost, FlashVars flashVars, IHTTPService httpService, IReachability reachability)
        {
            _time = time;
            _log = log;
            _coroutineHost = coroutineHost;
            _flashVars = flashVars;
            _httpService = httpService;
            _reachability = reachability;

            _host = _flashVars.getVar(FlashVars.REQUEST_URL, null).ToString();
        }

        public void init()
        {
            // _isServerReachable starts false, so this raises OnChanged at once when the device
            // reports being online.
            updateReachability(_reachability.isOnline());

            _coroutineHost.StartCoroutine(checkServerReachability());
            // Any server response proves the server is reachable, so the timed ping is pushed back
            // by a full interval.
            _httpService.onServerResponse += (result) =>
            {
                _log.log("REACHABILITY_UPDATED_FROM_RESPONSE");
                _lastCheckTime = _time.getTimer();
                updateReachability(true);
            };
        }

        private IEnumerator checkServerReachability()
        {
            _lastCheckTime = _time.getTimer();
            _log.log("REACHABILITY_COROUTINE_STARTED");
            while (true)
            {
                // Waits one frame per loop turn; the coroutine never ends.
                yield return null;
                if (_time.getTimer() - _lastCheckTime > PING_TIME)
                {
                    // Reset before pinging, so the next check comes a full interval after this one
                    // starts.
                    _lastCheckTime = _time.getTimer();
                    _log.log("CHECK_REACHABILITY_BY_TIME");
                    // Yielding the ping coroutine keeps pings from overlapping. An empty or null
                    // first callback value counts as reachable, and any other value as
                    // unreachable.
                    yield return _coroutineHost.StartCoroutine(WWWHelper.loadAccountingTimeout(_host, 1f, SERVER_RESPONSE_DELAY, (s, www) => { updateReachability(string.IsNullOrEmpty(s)); }));
                }
            }
        }

        private void updateReachability(bool isReachable)
        {
            // Only a real change notifies, so repeated successes do not raise OnChanged again.
            if (isReachable != _isServerReachable)
            {
                _isServerReachable = isReachable;
                OnChanged.safeCall("ConnectionEvent", null, _isServerReachable);
            }
        }
    }
}
