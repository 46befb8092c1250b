/*
 * Stores tutorial progress: updateTutorialAction parses t as JSON, passes it to updateTutorialNew
 * and saves the user, then replies with an Ok wrapper through the callback given at construction.
 */
using Engine.Net;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using utils;

namespace Server
{
    public class SProfileController : IHaveResponse
    {
        private System.Action<object, URLRequest> _onComplete;
        private URLRequest _request;
        

        public SProfileController(URLRequest request, System.Action<object, URLRequest> callback)
        {
            _onComplete = callback;
            _request = request;
        }

        public string createResponse()
        {
            WrapperResponse re = new WrapperResponse();

            OkResponce ok = new OkResponce();
            re.response = ok;
            return JsonMapper.ToJson(re);
        }
        private System.Collections.Generic.Dictionary<string, object> pairs;
        /// <summary>
        /// The update and the save both finish before the callback, so the reply follows the saved
        /// state.
        /// </summary>
        public void updateTutorialAction(string t)
        {
            JsonData tutorialData = externalLib.Json.ToObject(t);
            LocalServer.instance.user.updateTutorialNew(tutorialData);
            LocalServer.instance.user.save();
            _onComplete(createResponse(), _request);
        }

    }
}
