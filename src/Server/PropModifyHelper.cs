/*
 * Refreshes the keys already in a properties cache from the last stored response, read from prefs
 * under 'AI_KEY'; keys are never added.
 */
using System;
using System.Collections.Generic;
using LitJson;
using utils;
using externalLib;
using UnityEngine;

namespace Server
{
	public class PropModifyHelper
	{
		public static void modify(Dictionary<string, object> properties)
		{
			JsonData data = Json.ToObject(LocalDataManager.getPrefsData("AI_KEY"))["response"];

			// Iterates a copy of the keys because entries are reassigned in the loop.
			List<string> keys = new List<string>(properties.Keys);

			foreach (string key in keys)
			{
				// 'u_ie' reads response.u.ie; only the first two parts of the split are used, and
				// u_g and u_m are never refreshed.
				if (key.IndexOf("_") != -1) // multi keys
				{
					string[] keysArr = key.Split('_');
					string k = keysArr[0];
					string iK = keysArr[1];

					if (data.hasOwnProperty(k) && data[k].hasOwnProperty(iK))
					{
						if (k == "u" && (iK == "g" || iK == "m"))
						{
							// ignore
						}
						else
						{
							properties[key] = data[k][iK];
						}
					}
					else
					{
						UnityEngine.Debug.Log("[ PropMdifyHelper field NOT modified ] " + key);
					}
				}
				else
				{
					if (data.hasOwnProperty(key))
					{
						properties[key] = data[key];
					}
					else
					{
						UnityEngine.Debug.Log("[ PropMdifyHelper field NOT modified ] " + key);
					}
				}
			}
		}
	}
}
