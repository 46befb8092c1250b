/*
 * Handles reward requests: each action passes its ids to a location helper's giveBonus, saves the
 * local user, then hands a fixed success JSON and the original request to the callback. Callback
 * and request are captured at construction, so one instance answers the request it was built for.
 */
using System;
using Engine.Net;
using System.Collections.Generic;

using LitJson;
using externalLib;

namespace Server
{
	public class SRewardController : IHaveResponse
	{
		Action<object, URLRequest> _onComplete;
		URLRequest _request;
		Dictionary<string, object> pairs;

		public SRewardController (URLRequest request, Action<object, URLRequest> callback)
		{
			this._onComplete = callback;
			this._request = request;
		}
		public void giveChestAction(int nodeId, int chestId){
			SChestLocation cl_chestLocation = new SChestLocation ();
			cl_chestLocation.giveBonus (nodeId, chestId);

			// Saving comes before the callback, so the reply is sent only after the user has been
			// saved.
			LocalServer.instance.user.save ();
			_onComplete (createResponse (), _request);
		}

		public void giveChiefHelpAction(int i){
			SChiefsHelpLocation cl_chiefsHelpLocation = new SChiefsHelpLocation ();
			cl_chiefsHelpLocation.giveBonus (i);

			LocalServer.instance.user.save ();
			_onComplete (createResponse(), _request);
		}

		public void giveBonusAction(int l, int t){
			SRewardLocation cl_rewardLocation = new SRewardLocation ();
			cl_rewardLocation.giveBonus (l, t);

			LocalServer.instance.user.save ();
			_onComplete (createResponse(), _request);
		}

		/// <summary>
		/// The reply is an OkResponce with status "1" wrapped in WrapperResponse, serialized
		/// without the two optional Json.ToJson flags.
		/// </summary>
		public string createResponse() {
			WrapperResponse wresponce = new WrapperResponse();
			OkResponce responce = new OkResponce();
			wresponce.response = responce;
			return Json.ToJson(wresponce, false, false);
		}
	}
}
