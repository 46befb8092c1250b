/*
 * Records unlock progress for the player's current map level in the user's stored unlock list, a
 * JSON array of single-key objects that map a level number to an array of flags and the user id.
 * take picks the level, copies the stored list, then either seeds it, marks the newest entry or
 * appends a new one, and writes the list back.
 */
using System;
using app;
using utils;
using System.Xml;
using mapLib;
using System.Collections.Generic;
using LitJson;
using externalLib;

namespace Server
{
	public class SUnlockLocation
	{
		public void take(long userId){
			int lastLevel = LocalServer.instance.progress.getLastLevel ();

			//if level not contain unlock use first most active chests
			if (XmlDataAdapter.findChild (LocalServer.instance.gameXML["unlocks"], (XmlNode x) => XmlDataAdapter.attrAsInt (x, "level") == lastLevel) == null) {
				IUnlocksAll cl_unlockAll = Game.instance.getUnlockAll;
				if (cl_unlockAll.activedUnlock != null) {
					lastLevel = XmlDataAdapter.attrAsInt (cl_unlockAll.activedUnlock.xml, "level");
				}
			}

			JsonData mainRewardJson = new JsonData ();
			mainRewardJson.SetJsonType (JsonType.Array);
			JsonData serUnlockLevels = (JsonData)LocalServer.instance.user.getUnlockLevels ();
			if (serUnlockLevels != null) {
				// The stored levels are written to a JSON string and parsed back, and each parsed
				// element is appended to the new array.
				foreach(JsonData item in Json.ToObject(Json.ToJson(serUnlockLevels, false, false))){
					mainRewardJson.Add (item);
				}
			}

			//пользователю пустой список открытых уровней
			if (mainRewardJson.Count == 0) {
				JsonData newLevel = new JsonData ();
				newLevel.SetJsonType (JsonType.Object);

				JsonData data = new JsonData ();
				data.SetJsonType (JsonType.Array);
				data.Add (1.ToString ());
				data.Add (1.ToString ());
				data.Add (userId.ToString ());

				newLevel [lastLevel.ToString ()] = data;

				mainRewardJson.Add (newLevel);

			} else {
				//есть информация по прогрессу
				List<int> levels = new List<int>();

				foreach(var item in mainRewardJson){
					foreach(string key in (item as JsonData).Keys){
						levels.Add(int.Parse(key));
					}
				}

				JsonData  serObj = mainRewardJson [mainRewardJson.Count - 1];
				int level = 0;

				// The loop leaves the last key of the newest entry, so {"40": [...]} gives level
				// 40.
				foreach(string key in (serObj as System.Collections.IDictionary).Keys){
					level = int.Parse (key);
				}

				JsonData  serObjData = serObj [level.ToString ()];

				//находим уровень с юнлоком в данном мире
				XmlNode currentLevel = XmlDataAdapter.findChild (LocalServer.instance.gameXML["unlocks"], (XmlNode x) => XmlDataAdapter.attrAsInt (x, "level") == lastLevel);
				// If the level has no unlock node, or its id is -1, take returns without saving
				// anything.
				if ((((currentLevel != null) ? XmlDataAdapter.attrAsInt (currentLevel, "id") : -1) == -1)) {
					return;
				}

				// When lastLevel is below the newest recorded level, neither branch runs and the
				// list is saved unchanged.
				if (lastLevel == level) {
					//если последня запись соотвествует текущему состоянию юзера на карте
					for (int s = 0; s < serObjData.Count; s++) {
						serObjData [s] = "1";
					}

					mainRewardJson [mainRewardJson.Count - 1] [level.ToString()]  = serObjData;
				} else if (lastLevel > level) {
					//нужно создать новый елемент с юнлоками
					JsonData rewardJson = new JsonData ();
					rewardJson.SetJsonType (JsonType.Array);
					rewardJson.Add (userId);
					rewardJson.Add (1);
					rewardJson.Add (1);

					JsonData rewaerdsObj = new JsonData ();
					rewaerdsObj.SetJsonType (JsonType.Object);
					rewaerdsObj[lastLevel.ToString()] = rewardJson;
					mainRewardJson.Add (rewaerdsObj);
				}
			}

			LocalServer.instance.user.setUnlockLevels(mainRewardJson);
		}
	}
}
