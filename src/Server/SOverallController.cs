/*
 * Handles requests that set an offer as an active action. setActionTimeAction activates offer i
 * through SOfferLocation.addActiveAction, saves the user, and replies with the resulting active
 * action data under response.aa through the callback given at construction. createResponse builds
 * a plain Ok wrapper.
 */
using Engine.Net;
using LitJson;
using System;
using UnityEngine;
using utils;

namespace Server
{
    public class SOverallController : IHaveResponse
    {
        private System.Action<object, URLRequest> _onComplete;
        private URLRequest _request;
        
        public SOverallController(URLRequest request, System.Action<object, URLRequest> callback)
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


        public void setActionTimeAction(int i)
        {
            SOfferLocation locOffer = new SOfferLocation();

            JsonData data = locOffer.addActiveAction(i);

            // The save runs between activation and reply, so the new entry is stored before the
            // client sees it.
            LocalServer.instance.user.save();

            JsonData resp = new JsonData();
            resp.SetJsonType(JsonType.Object);
            resp["response"] = new JsonData();
            resp["response"]["aa"] = data;

            _onComplete(externalLib.Json.ToJson(resp, false, false), _request);
        }
    }
}
