/*
 * Answers an energy refresh. energyAction runs updateEnergy on the user, works out the seconds
 * left until the next restore, and replies with energy, energy time, keys, gold, money, those
 * seconds, the server unix time and bl set to false. createResponse builds a plain Ok wrapper.
 */
using Engine.Net;
using LitJson;
using System;
using UnityEngine;
using utils;

namespace Server
{
    public class SProductController : IHaveResponse
    {
        private System.Action<object, URLRequest> _onComplete;
        private URLRequest _request;

        public SProductController(URLRequest request, System.Action<object, URLRequest> callback)
        {
            _onComplete = callback;
            _request = request;
        }

        public void energyAction()
        {
            int energy_before = LocalServer.instance.user.getEnergy();

            LocalServer.instance.user.updateEnergy();

            int energy_after = LocalServer.instance.user.getEnergy();
            int energy_latest = LocalServer.instance.user.getEnergyTime();
            int leftSec = 0;

            // Seconds left are computed only when updateEnergy changed nothing; otherwise ls is 0.
            // For example, a restore time of 300 with 120 seconds since et gives 180.
            if (energy_before == energy_after)
            {
                leftSec = SBaseUser.ENERGY_RESTORE_TIME - (LocalServer.instance.unixTime - energy_latest);
                // A negative result, or one above the restore time (an et later than now), is
                // reported as 0.
                if (leftSec < 0 || leftSec > SBaseUser.ENERGY_RESTORE_TIME) {
                    leftSec = 0;
                }
            }

            JsonData resp = new JsonData();
            resp.SetJsonType(JsonType.Object);
            resp["response"] = new JsonData();
            resp["response"]["u"] = new JsonData();
            resp["response"]["u"]["e"] = (LocalServer.instance.user.getEnergy());
            resp["response"]["u"]["et"] = (LocalServer.instance.user.getEnergyTime());
            resp["response"]["u"]["k"] = (LocalServer.instance.user.getKeys());
            resp["response"]["u"]["g"] = (LocalServer.instance.user.getGold());
            resp["response"]["u"]["m"] = (LocalServer.instance.user.getMoney());
            resp["response"]["u"]["ls"] = (leftSec);
            resp["response"]["u"]["st"] = (LocalServer.instance.unixTime);
            resp["response"]["u"]["bl"] = (false);

            _onComplete(externalLib.Json.ToJson(resp, false, false), _request);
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
