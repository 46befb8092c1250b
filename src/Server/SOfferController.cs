/*
 * Serves offer requests. buyAction applies an offer's rewards and price through
 * SOfferLocation.addItems, saves the user and returns an Ok wrapper. getActiveAction returns the
 * user's active actions under "aa" and, when there are any, the offers from SOfferCatalog under
 * "of", keyed by id string. Both actions pass the JSON string and the stored request to the
 * callback.
 */
using Engine.Net;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using utils;
using static Server.WrapperResponse;

namespace Server
{
    public class SOfferController : IHaveResponse
    {
        /// <summary>
        /// Response keys; SLevelController reads RESPOND_FIELD_common_offers from this class.
        /// </summary>
        public const string RESPOND_FIELD_active_actions = "aa";
        public const string RESPOND_FIELD_common_data = "d";
        public const string RESPOND_FIELD_common_data_actions_list = "a";

        // Respond "of"
        public const string RESPOND_FIELD_common_offers = "of";
        public const string RESPOND_FIELD_bank_coefficient = "bk";
        public const string RESPOND_FIELD_shop_sales = "ss";
        public const string RESPOND_FIELD_bank_n_payment_action = "bp";
        public const string RESPOND_FIELD_bank_n_payment_winner_data = "bw";
        public const string RESPOND_FIELD_benefit_next_payment_action = "bn";
        public const string RESPOND_FIELD_device_first_login = "dl";

        private Action<object, URLRequest> _onComplete;
        private URLRequest _request;

        public SOfferController(URLRequest request, System.Action<object, URLRequest> callback)
        {
            _onComplete = callback;
            _request = request;
        }

        /// <summary>
        /// Rewards and price are applied before save, so the reply is sent only after the changed
        /// user state is saved.
        /// </summary>
        public void buyAction(int i)
        {
            SOfferLocation locOffer = new SOfferLocation();
            locOffer.addItems(i);

            LocalServer.instance.user.save();

            _onComplete(createResponse(), _request);
        }

        public void getActiveAction()
        {
            // Unlike the level completion reply, this wrapper has no "status" field, only
            // "response".
            JsonData responceData = new JsonData();
            responceData.SetJsonType(JsonType.Object);

            JsonData myresp = new JsonData();
            myresp.SetJsonType(JsonType.Object);

            JsonData userActiveActions = LocalServer.instance.user.getActiveActionData();
            myresp[RESPOND_FIELD_active_actions] = userActiveActions;

            Dictionary<int, JsonData> offers = SOfferCatalog.getAvailable(userActiveActions);
            // The catalog is filtered against the same active action data that is sent under "aa",
            // so the two parts of the reply agree.
            if (offers != null && offers.Count > 0)
            {
                JsonData competitorOffers = new JsonData();
                competitorOffers.SetJsonType(JsonType.Object);
                foreach (KeyValuePair<int, JsonData> entry in offers)
                {
                    competitorOffers[entry.Key.ToString()] = entry.Value;
                }
                myresp[RESPOND_FIELD_common_offers] = competitorOffers;
            }

            responceData["response"] = myresp;

            _onComplete(externalLib.Json.ToJson(responceData, false, false), _request);
        }

        public string createResponse()
        {
            WrapperResponse re = new WrapperResponse();

            OkResponce ok = new OkResponce();
            re.response = ok;
            return JsonMapper.ToJson(re);
        }
    }
}
