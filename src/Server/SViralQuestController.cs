/*
 * Handles the viral quest's wall-post request: it records whether the post happened, then sends
 * the quest's current client-side state under "vq", with status "1", to the callback.
 */
using System;
using Engine.Net;

using LitJson;
using UnityEngine;
using externalLib;

namespace Server
{
	public class SViralQuestController
	{
		Action<object, URLRequest> _onComplete;
		URLRequest _request;

		public SViralQuestController (URLRequest request, Action<object, URLRequest> callback)
		{
			this._onComplete = callback;
			this._request = request;
		}

		public void setPostIdAction(int i){
			SViralQuestLocation viralState = new SViralQuestLocation ();
			viralState.postOnWall (i);

			JsonData responce = new LitJson.JsonData ();
			responce.SetJsonType (JsonType.Object);

			JsonData viralData = viralState.getData ();
			// getData returns null when it has nothing to report, and "vq" is then left out.
			if (viralData != null) {
				responce ["vq"] = viralData;
			}

			JsonData jsonObject = new JsonData();
			jsonObject.SetJsonType(JsonType.Object);
			jsonObject ["response"] = responce;
			jsonObject ["status"] = "1";

			_onComplete (Json.ToJson (jsonObject, false, false), _request);
		}
	}
}
