/*
 * Asks the server for resources granted to this device and applies them. A request goes out only
 * when online and after a next-allowed unix time, which the server returns as "t" and which is
 * kept in PlayerPrefs across runs. init starts a one-shot delayed request only when such a time
 * was stored and has passed, and startPollingServer sends at once. Each response either applies
 * resources and asks again, asks again, or re-arms the delayed timer. The status sent with later
 * requests changes from 0 to 1 after a reply with code 0 or 1.
 */
using System.Collections;
using Engine;
using Engine.Guid;
using Engine.Net;
using Engine.Time;
using LogSupport.helpers;
using LitJson;
using UnityEngine;
using utils;

namespace LogSupport
{
    public class ResourcesAccruingController : IResourcesAccruingController
    {
        private readonly ICoroutineHost _coroutineHost;
        private readonly Net.IServerFacade _serverFacade;
        private readonly IReachability _reachability;
        private readonly ITime _time;
        private readonly IUserGuidProvider _guidProvider;
        /// <summary>
        /// Set from the guid provider in the constructor and sent with every request.
        /// </summary>
        private string _deviceID = "noId";
        /// <summary>
        /// Sent to the server as a string; starts at 0 and becomes 1 after a response with code 0
        /// or 1.
        /// </summary>
        private int _status;
        private const string ASK_RESOURCES_KEY_NEXT_SEND = "ASK_RESOURSES_KEY_NEXT_SEND";
        /// <summary>
        /// Unix time after which a request may go out; 0 means none is stored.
        /// </summary>
        private int _nextSendTimestamp;
        private Coroutine _timerCoroutine;

        public ResourcesAccruingController(IUserGuidProvider guidProvider,
                                           ITime time,
                                           IReachability reachability,
                                           Net.IServerFacade serverFacade,
                                           ICoroutineHost coroutineHost)
        {
            _guidProvider = guidProvider;
            _time = time;
            _coroutineHost = coroutineHost;
            _serverFacade = serverFacade;
            _reachability = reachability;
            _deviceID = _guidProvider.getGuid();
            _nextSendTimestamp = PlayerPrefs.GetInt(ASK_RESOURCES_KEY_NEXT_SEND, 0);
        }

        public void init()
        {
            initialize();
        }

        private void initialize()
        {
            // A stored time of 0 starts no timer here, so the first request comes from
            // startPollingServer.
            if (allowSendRequest && _nextSendTimestamp > 0)
            {
                startTimer();
            }
        }

        private void startTimer()
        {
            // Stopping first keeps at most one timer coroutine tracked by this controller.
            stopTimer();
            _timerCoroutine = _coroutineHost.StartCoroutine(syncTimer(AppConstants.TIME__POLLING_RESOURSES_FREQUENCY));
        }

        private void stopTimer()
        {
            if (_timerCoroutine != null)
            {
                _coroutineHost.StopCoroutine(_timerCoroutine);
                _timerCoroutine = null;
            }
        }

        /// <summary>
        /// Waits once and fires a single request. It does not repeat by itself; only a response
        /// with code 2 re-arms it.
        /// </summary>
        private IEnumerator syncTimer(int delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            onTicHandler();
        }

        private void onTicHandler()
        {
            sendRequest();
        }

        public bool allowSendRequest
        {
            get
            {
                // Strictly later: with _nextSendTimestamp 100, time 100 is refused and 101 is
                // allowed, and a stored 0 allows any positive time.
                return _time.unixTimeStamp() > _nextSendTimestamp;
            }
        }

        public void startPollingServer()
        {
            sendRequest();
        }

        private void sendRequest()
        {
            _coroutineHost.StartCoroutine(initRequest(new AsyncProcess()));
        }

        private IEnumerator initRequest(AsyncProcess ap)
        {
            ap.progress = 0f;

            // Both early exits mark the process done without contacting the server or re-arming
            // the timer, so a discarded timed request ends the polling.
            if (!_reachability.isOnline())
            {
                Debug.Log("send logs discarded by connection type");
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            if (!allowSendRequest)
            {
                Debug.LogFormat("ask resourses discarded by send time: unixTimeStamp={0}, _nextSendTimestamp={1}", _time.unixTimeStamp(), _nextSendTimestamp);
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            bool finished = false;
            bool isError = false;
            var errorTxt = "noError";
            // The callbacks only set flags that the coroutine checks each frame; on success
            // processResponse runs before the loop sees finished.
            _serverFacade.reachResourses((res) =>
            {
                finished = true;
                processResponse(res);
            },
            (err) =>
            {
                finished = true;
                isError = true;
                errorTxt = err;
            },
            _deviceID, _status.ToString());


            while (!finished)
            {
                yield return null;
            }

            if (isError)
            {
                Debug.LogFormat("Asking resourses discarded by error: error={0}", errorTxt);
            }
            ap.progress = 1f;
            ap.isDone = true;
        }

        /// <summary>
        /// A response with status 0 changes nothing, not even the next-send time.
        /// </summary>
        public void processResponse(object res)
        {
            var data = res as JsonData;
            if (JsonDataAdapter.hasOwnProperty(data, "status"))
            {
                var status = (int)data["status"];
                if (status == 0)
                {
                    Debug.LogFormat("Asking resourses discarded by server status : status={0}", status);
                    return;
                }
            }
            // A missing "t" stores 0, which removes the time gate.
            _nextSendTimestamp = JsonDataAdapter.hasOwnProperty(data, "t") ? (int)data["t"] : 0;
            PlayerPrefs.SetInt(ASK_RESOURCES_KEY_NEXT_SEND, _nextSendTimestamp);
            if (JsonDataAdapter.hasOwnProperty(data, "e"))
            {
                var serverStatus = (int)data["e"];
                //0 - success, 1 - to much requests, 2 - nothing to add
                switch (serverStatus)
                {
                    // Codes 0 and 1 ask again at once; if "t" has just moved the gate into the
                    // future, that follow-up stops at the send-time check. For example, t = now +
                    // 60 gives a discarded follow-up. Other codes, or no "e", do nothing more.
                    case 0:
                        stopTimer();
                        ResourcesAccruingHelper.updateUserResources(data);
                        _status = 1;//all resources added
                        sendRequest();
                        break;
                    case 1:
                        stopTimer();
                        _status = 1;//to much requests
                        sendRequest();
                        break;
                    case 2:
                        //nothing to add
                        startTimer();
                        break;
                }
            }
        }
    }
}
