/*
 * Handles level requests against the local server state: starting a level, completing it and
 * buying a block post. Each action ends by passing a JSON string and the stored request to the
 * callback given at construction. Starting runs SLevelLocation.start, builds a reply from the
 * user's energy and energy time, then queues those two values through
 * LocalDataManager.asyncDataUpdate. Completing runs SLevelLocation.complete, adds map stars and
 * saves the user, then replies with given stars, energy, active actions and any available offers
 * from SOfferCatalog, plus viral quest data once the last level reaches
 * SViralQuestLocation.SHOW_AFTER_LEVEL. The request and callback are held per instance and reused
 * by every action.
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
    public class SLevelController : IHaveResponse
    {
        /// <summary>
        /// Static, non-readonly key strings; the same values are declared as constants in
        /// SOfferCatalog and SOfferController, and completeAction takes its offers key from
        /// SOfferController.
        /// </summary>
        public static string RESPOND_FIELD_active_actions = "aa";
        public static string RESPOND_FIELD_common_data = "d";
        public static string RESPOND_FIELD_common_data_actions_list = "a";

        // Respond "of"
        public static string RESPOND_FIELD_common_offers = "of";
        public static string RESPOND_FIELD_bank_coefficient = "bk";
        public static string RESPOND_FIELD_shop_sales = "ss";
        public static string RESPOND_FIELD_bank_n_payment_action = "bp";
        public static string RESPOND_FIELD_bank_n_payment_winner_data = "bw";
        public static string RESPOND_FIELD_benefit_next_payment_action = "bn";

        private System.Action<object, URLRequest> _onComplete;
        private URLRequest _request;
        /// <summary>
        /// Scratch dictionary rebuilt by startAction and reused for both queued updates.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> pairs;
        
        public SLevelController(URLRequest request, System.Action<object, URLRequest> callback)
        {
            _onComplete = callback;
            _request = request;
        }

        public void startAction(int uid, int l, string i, bool g = false)
        {
            // The level is started first so the energy read for the reply and for the queued
            // updates reflects whatever start changed.
            SLevelLocation locLevel = new SLevelLocation();
            locLevel.start(l, i);

            string resp = this.createResponse();


            pairs = new Dictionary<string, object>();
            pairs.Add("e", LocalServer.instance.user.getEnergy());
            LocalDataManager.asyncDataUpdate("u", "e", pairs);
            
            // Cleared so the second queued update carries only the "et" entry and not the "e"
            // entry from the first.
            pairs.Clear();
            pairs.Add("et", LocalServer.instance.user.getEnergyTime());
            LocalDataManager.asyncDataUpdate("u", "et", pairs);
            _onComplete(resp, _request);
        }

        /// <summary>
        /// Serialises WrapperResponse holding a UserResponce whose body has energy e and energy
        /// time et, using JsonMapper rather than externalLib.Json.
        /// </summary>
        public string createResponse()
        {
            WrapperResponse re = new WrapperResponse();
            UserResponce ur = new UserResponce();
            UserBodyResponce ur2 = new UserBodyResponce();

            ur2.e = LocalServer.instance.user.getEnergy();

            ur2.et = LocalServer.instance.user.getEnergyTime();

            ur.u = ur2;
            re.response = ur;
            return JsonMapper.ToJson(re);
        }

        /// <summary>
        /// t is JSON text parsed for SLevelLocation.complete. When f is non-zero, it is added as
        /// lottery tokens after the reply object is built but before the callback runs.
        /// </summary>
        public void completeAction(int l,
                int g,
                string t,
                string a,
                int mapId,
                int attemtps,
                bool isGold,
                bool s = false,
                bool h = false,
                int f = 0,
                int w = 0,
                int moneyCount = 0,
                int starsCount = 0)
        {
            JsonData dat = externalLib.Json.ToObject(t);
            SLevelLocation locLevel = new SLevelLocation();
            locLevel.complete(l, g, dat, a, s, w, moneyCount, attemtps, isGold);

            JsonData response = new JsonData();
            response.SetJsonType(JsonType.Object);

			// Viral quest data is attached under "vq" only once the last level reaches the
			// threshold; passEnterInGroup runs before getData, so the data reflects that call.
			if (LocalServer.instance.progress.getLastLevel() >= SViralQuestLocation.SHOW_AFTER_LEVEL)
			{
				SViralQuestLocation locViralQuest = new SViralQuestLocation();
				locViralQuest.passEnterInGroup();
				JsonData dataViralQuest = locViralQuest.getData();
				response ["vq"] = dataViralQuest;
			}
            // Stars are added and the user saved before the reply fields are read, so the energy
            // sent under "u" is the value after completion.
            LocalServer.instance.progress.AddMapStars(mapId, starsCount);

            LocalServer.instance.user.save();

            response["s"] = locLevel.getGivenStars();

            response["u"] = new JsonData();
            SUser user = LocalServer.instance.user as SUser;
            response["u"]["e"] = user.getEnergy();

            JsonData userActiveActions = LocalServer.instance.user.getActiveActionData();

            response[RESPOND_FIELD_active_actions] = userActiveActions;

            // Offers come back keyed by integer offer id and are copied into an object keyed by
            // the id string; for example entries for 1008 and 1015 become "of": {"1008": ...,
            // "1015": ...}. A null or empty result leaves "of" out.
            Dictionary<int, JsonData> offers = SOfferCatalog.getAvailable(userActiveActions);

            if (offers != null && offers.Count > 0)
            {
                JsonData competitorOffers = new JsonData();
                competitorOffers.SetJsonType(JsonType.Object);
                foreach (KeyValuePair<int, JsonData> entry in offers)
                {
                    competitorOffers[entry.Key.ToString()] = entry.Value;
                }
                //Add to response
                response[SOfferController.RESPOND_FIELD_common_offers] = competitorOffers;
            }



            // The outer object wraps the reply under "response" with "status" set to the string
            // "1".
            JsonData responceData = new JsonData();
            responceData.SetJsonType(JsonType.Object);

            responceData["response"] = response;
            responceData["status"] = "1";

            if(f != 0)
            {
                LocalServer.instance.user.addLotteryTokens(f);
            }

            _onComplete(externalLib.Json.ToJson(responceData, false, false), _request);

        }

        /// <summary>
        /// Applies the block post for i, saves the user, then replies with a plain Ok wrapper.
        /// </summary>
        public void buyBlockPostAction(int i)
        {
            SLevelLocation locLevel = new SLevelLocation();
            locLevel.blockPost(i);
            LocalServer.instance.user.save();
            WrapperResponse re = new WrapperResponse();

            OkResponce ok = new OkResponce();
            re.response = ok;
            _onComplete(externalLib.Json.ToJson(re, false, false), _request);
        }

    }
}
