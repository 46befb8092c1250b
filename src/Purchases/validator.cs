/*
 * Validates purchases against a remote server: PurchaseValidator builds signed POST requests for a
 * ping and for receipt validation and turns the server's status field into a
 * PurchaseValidationResult, while StubPurchaseValidator answers after a short random delay without
 * any network call. The platform subclasses differ only in the platform id they send. init must
 * run before any request, as it sets the user id and the callback URL used as the request target,
 * and updateSignature supplies the key that signs each request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Engine.Net;
using Engine.FileSystem;
using Engine;
using utils;
using UnityEngine;
using Zenject;

namespace Purchases {

    public class AndroidPurchaseValidator : PurchaseValidator {
        public AndroidPurchaseValidator() : base(PLATFORM_ANDROID) {
        }
    }

    public class IOSPurchaseValidator : PurchaseValidator {
        public IOSPurchaseValidator() : base(PLATFORM_IOS) {
        }
    }

    /// <summary>
    /// Result codes are this class's own values and differ from the server's status strings, which
    /// ValidatePurchaseOnServer maps; for example server "2" becomes CLOSED (1). error is set only
    /// for ERROR results.
    /// </summary>
    public class PurchaseValidationResult {

        public const int SUCCESS = 0;
        public const int CLOSED = 1;
        public const int FAILED = 2;
        public const int ERROR = 3;

        public readonly int type;
        public readonly string error;
        public PurchaseValidationResult(int type, string error = null) {
            this.type = type;
            this.error = error;
        }
    }

    public class PurchaseValidator : IPurchaseValidator {

        /// <summary>
        /// Values sent in the t field: 0 for the ping, 1 for a purchase, 2 for a subscription.
        /// </summary>
        private const int PING_ACTION = 0;
        private const int BUY_ACTION = 1;
        private const int SUBSCRIBE_ACTION = 2;
        
        private const int TEST_MODE = 3;
        
        protected const string PLATFORM_IOS = "ios";
        protected const string PLATFORM_ANDROID = "android";
        
        // заказываем сервисы у контейнера.
        [Zenject.Inject] private readonly IURLRequestExecutor _urlRequestExecutor;
        [Zenject.Inject] private readonly ILog _log;
        [Zenject.Inject] private readonly FlashVars _flashVars;
        
        private readonly string _platformId; // "android","ios"
        private string _userId;
        private string _callbackUrl;
        private string _sign;

        public PurchaseValidator (string platformId) {
            _platformId = platformId;
        }

        /// <summary>
        /// Also subscribes to the game's change notifications, so the user id follows later
        /// flash-var updates.
        /// </summary>
        public void init (string userId, string callbackUrl) {
            _userId = userId;
            _callbackUrl = callbackUrl;
            app.Game.instance.OnChanged += OnChanged;
        }

        public void updateSignature (string signatureKey) {
            _sign = signatureKey;
        }

        /// <summary>
        /// Only the flashVarsUpdated field is handled: the user id is re-read from flash vars, so
        /// later validation requests send the new id; other fields are ignored.
        /// </summary>
        private void OnChanged(string field, System.Object o, System.Object arg3)
        {
            switch (field)
            {
                case "flashVarsUpdated":
                    _userId = _flashVars.getVar(FlashVars.USER_ID).ToString();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Reports success by calling the handler with an empty string and failure with a message,
        /// which is how Buy tells them apart. The body carries only t=0 plus the md5 signature.
        /// </summary>
        public void PingValidationServer(Action<string> resultHandler)
        {
            _log.logFormat("Ping PlatformID={0}", _platformId);

            var headers = new Dictionary<string, string>
            {
                { "mobile-device", AppConstants.PLATFORM },
                { "mobile-device-version", UnityEngine.Application.version }
            };

            URLRequest loadReq = new URLRequest
            {
                url = _callbackUrl,
                method = HttpMethod.POST,
                data = new Dictionary<string, object>
                {
                    { "t", 0 }
                },
                headers = headers
            };

            // The signature is computed from the fields present at this point, so every other
            // field must be added before it.
            loadReq.data["md5"] = RequestSigner.getRequestSignature(loadReq.data, _sign);
            _urlRequestExecutor.excuteRequest(loadReq, result => {
                // The reply must be JSON with response.status; status "1" means the server is
                // reachable, "0" fails with the server's message, and an empty status gives the
                // undefined-response message.
                var jsonResult = JsonMapper.ToObject((string)result);
                jsonResult.SetJsonType(JsonType.Object);
                string status = jsonResult["response"]["status"].ToString();

                if (!string.IsNullOrEmpty(status))
                {
                    if (status == "1")
                    {
                        resultHandler(string.Empty);
                    }
                    else if (status == "0")
                    {
                        resultHandler(string.Format("ping failed. server returned status: {0}, message: {1}", status, jsonResult["response"]["message"]));
                    }
                }
                else
                {
                    resultHandler("ping failed. error: undefined server response");
                }
            }, (error) => {
                resultHandler(string.Format("ping failed. communication error: {0}", error));
            });
        }

        /// <summary>
        /// Posts the receipt JSON, its store signature and client details, then maps
        /// response.status to a result: "0" FAILED, "1" SUCCESS, "2" CLOSED, anything else ERROR
        /// with the status text. A reply that fails to parse sets status to "PARSING_EXCEPTION:
        /// ..." and so falls to ERROR through the default case; a transport error becomes ERROR
        /// with "communication error: ...".
        /// </summary>
        public void ValidatePurchaseOnServer(PurchaseReceipt receipt, System.Action<PurchaseValidationResult> resultHandler)
        {
            _log.log("----- TRY TO VALIDATE PURCHASE ON SERVER -----");
            _log.logFormat("PlatformID={0}", _platformId);
            _log.logFormat("Transaction={0}", receipt.TransactionID);
            _log.logFormat("Receipt={0}", receipt.ParsedPayload.Json);
            _log.logFormat("Signature={0}", receipt.ParsedPayload.Signature);
            _log.logFormat("UserId={0}", _userId);
            _log.logFormat("PurchaseState={0}", receipt.ParsedPayload.ParsedJson.purchaseState);

            // A null value from local data is sent as -1 in the l field.
            object spent_hard_currency_value = LocalDataManager.getDataByKey("p", "c");
            // A receipt parsed with the subscription flag sends 2; any other sends 1.
            int val = receipt.isSubscription ? SUBSCRIBE_ACTION : BUY_ACTION;

            Dictionary<string, string> headers = new Dictionary<string, string>
            {
                { "mobile-device", AppConstants.PLATFORM },
                { "mobile-device-version", UnityEngine.Application.version }
            };

            URLRequest loadReq = new URLRequest
            {
                url = _callbackUrl,
                method = HttpMethod.POST,
                data = new Dictionary<string, object>(),
                headers = headers
            };
            // Fields in key, value order: a the install time from PlayerPrefs as text, t the
            // action code, d the receipt JSON, p the platform id, s the store signature, w the
            // user id, e the device identifier, v the app version, l the local value or -1.
            Utils.addKeyValues(loadReq.data, "a", PlayerPrefs.GetInt(AppConstants.INSTALL_TIME).ToString(),
                "t", val,
                "d", receipt.ParsedPayload.Json,
                "p", _platformId,
                "s", receipt.ParsedPayload.Signature,
                "w", _userId,
                "e", SystemInfo.deviceUniqueIdentifier,
                "v", UnityEngine.Application.version,
                "l", spent_hard_currency_value==null?-1:spent_hard_currency_value);

            // As in the ping, signing must stay after every other field has been added.
            loadReq.data["md5"] = RequestSigner.getRequestSignature(loadReq.data, _sign);
            _urlRequestExecutor.excuteRequest(loadReq, result => {
                PurchaseValidationResult validationResult;
                string status;

                try {
                    var jsonResult = JsonMapper.ToObject((string)result);
                    jsonResult.SetJsonType(JsonType.Object);
                    status = jsonResult["response"]["status"].ToString();
                } catch (Exception ex) {
                    _log.logException(ex);
                    status = "PARSING_EXCEPTION: " + ex;
                }

                if (!string.IsNullOrEmpty(status))
                {
                    switch (status)
                    {
                        case "0": validationResult = new PurchaseValidationResult(PurchaseValidationResult.FAILED); break;
                        case "1": validationResult = new PurchaseValidationResult(PurchaseValidationResult.SUCCESS); break;
                        case "2": validationResult = new PurchaseValidationResult(PurchaseValidationResult.CLOSED); break;
                        default: validationResult = new PurchaseValidationResult(PurchaseValidationResult.ERROR, "undefined server response: " + status); break;
                    }
                }
                else
                {
                    validationResult = new PurchaseValidationResult(PurchaseValidationResult.ERROR, "undefined server response");
                }

                resultHandler(validationResult);

            }, (error) => {
                resultHandler(new PurchaseValidationResult(PurchaseValidationResult.ERROR, "communication error: " + error));
            });
        }
    }

    /// <summary>
    /// Keeps the init and signature values but never sends them; every answer is delivered from a
    /// coroutine after 0.1 to 0.5 seconds, so callers still get an asynchronous reply.
    /// </summary>
    public class StubPurchaseValidator : IPurchaseValidator {

        private readonly ICoroutineHost _coroutineHost;
        
        private string _userId;
        private string _callbackUrl;
        private string _sign;

        public StubPurchaseValidator (ICoroutineHost coroutineHost) {
            _coroutineHost = coroutineHost;
        }

        public void init (string userId, string callbackUrl) {
            _userId = userId;
            _callbackUrl = callbackUrl;
        }

        public void updateSignature (string signatureKey) {
            _sign = signatureKey;
        }
        
        public void PingValidationServer(Action<string> resultHandler)
        {
            // A null error passes Buy's IsNullOrEmpty check, so purchases proceed.
            _coroutineHost.StartCoroutine(callHandlerWithDelay(() => resultHandler(null)));
        }

        public void ValidatePurchaseOnServer(PurchaseReceipt receipt, System.Action<PurchaseValidationResult> resultHandler)
        {
            // Every receipt validates as SUCCESS, so the queue processor removes it and reports it
            // as bought.
            _coroutineHost.StartCoroutine(callHandlerWithDelay(() => resultHandler(new PurchaseValidationResult(PurchaseValidationResult.SUCCESS))));
        }

        private IEnumerator callHandlerWithDelay(Action resultHandler) {
            yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
            if (resultHandler != null)
                resultHandler();
        }
    }
}
