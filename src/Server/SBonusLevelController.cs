/*
 * Answers bonus-level requests. Each action runs an SBonusLevelLocation step and then passes a
 * JSON reply string, together with the original request, to the callback given to the constructor.
 * startAction replies with a bare OK wrapper, while completeAction also saves the user and returns
 * the stars given and the user's current energy and keys.
 */
using Engine.Net;
namespace Server
{
    using System;
    using System.Collections.Generic;
    using LitJson;
    using UnityEngine;
	using utils;
	using externalLib;

    public class SBonusLevelController : IHaveResponse
    {
        private Action<object, URLRequest> _onComplete;

        private URLRequest _request;

        private Dictionary<string, object> pairs;

        public SBonusLevelController(URLRequest request, Action<object, URLRequest> callback)
        {
            _onComplete = callback;
            _request = request;
        }

        public void startAction(int l, string i)
        {
            SBonusLevelLocation process = new SBonusLevelLocation();
            process.start(l, i);
            _onComplete(createResponse(), _request);
        }

        public string createResponse()
        {
            WrapperResponse response = new WrapperResponse();
            OkResponce okResponse = new OkResponce();
            response.response = okResponse;
            return JsonMapper.ToJson(response);
        }

        /// <summary>
        /// t is the timer as a JSON string; an empty string gives a null timer.
        /// </summary>
        public void completeAction(int l, int g, string t, bool s = false)
        {
            JsonData timer = null;
            if (t != "")
            {
                timer = Json.ToObject(t);
            }
            SBonusLevelLocation process = new SBonusLevelLocation();
            process.complete(l, g, timer, s);
            LocalServer.instance.user.save();

            LevelCompleteBodyResponce responce = new LevelCompleteBodyResponce();
            Dictionary<string, object> resultResponce = new Dictionary<string, object>();
			// Only resultResponce is serialized; responce just collects the values. Energy and
			// keys are read after complete, so they include its changes.
			responce.s = process.getGivenStars();
            responce.u = new UserBodyResponce();
            responce.u.e = LocalServer.instance.user.getEnergy();
            responce.u.k = LocalServer.instance.user.getKeys();
			resultResponce[ "s" ] = responce.s;
            resultResponce[ "u" ] = responce.u;

            WrapperWithStatusResponse wrapperWithStatusResponse = new WrapperWithStatusResponse();
            wrapperWithStatusResponse.response = resultResponce;
            _onComplete(JsonMapper.ToJson(wrapperWithStatusResponse), _request);
        }
    }
}
