/*
 * Tracks the local user's viral quest, whose goals are a group connection, a wall post,
 * MAX_NEED_FRIENDS invited friends and MAX_NEED_LEVELS passed levels. The constructor loads the
 * stored client view and converts it into the server view held in questData. Every change is
 * converted back with convertToClientView and written through setViralQuest. isComplete fills in
 * missing fields and promotes the status to complete once all goals are met, and getData runs it
 * before building the reply. questPass short-circuits isComplete and passLevel once the loaded
 * status is past the start value.
 */
using System;
using UnityEngine;

using app;
using utils;
using LitJson;

namespace Server
{
	public class SViralQuestLocation
	{
		private const string REWARD_MONEY = "money";
		public static int SET_ALL_NEED_LEVELS_AFTER = 286;
		public const int MAX_NEED_FRIENDS = 3;
		public const int MAX_NEED_LEVELS = 15;
		/// <summary>
		/// Levels below this number never count for the quest; levelIsAccess and
		/// convertToServerView both start from it.
		/// </summary>
		public static int SHOW_AFTER_LEVEL = 17;
		/// <summary>
		/// Level cached by levelIsAccess; -1 means nothing is cached yet.
		/// </summary>
		private int lastPassLevel = -1;

		/// <summary>
		/// Set only by the constructor, when the loaded status is greater than
		/// FIELD_VIRAL_STATUS_START.
		/// </summary>
		private bool questPass = false;
		private JsonData questData ;
		public SViralQuestLocation()
		{
			questData = new JsonData();
			questData.SetJsonType(JsonType.Object);

			JsonData currentQuestData = LocalServer.instance.user.getViralQuest();
			// An array value is not read as quest data, so questData stays the empty object.
			if(currentQuestData != null && !currentQuestData.IsArray){
				questData = convertToServerView(currentQuestData);
			}

			// With no saved data, the level cache is primed and the quest fields stay unset until
			// isComplete calls initFields.
			if (questData == null || questData.Count == 0) {
				this.checkLastPassLevel ();
				return;
			}

			if (questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS) && (int)questData[SBaseUser.FIELD_VIRAL_STATUS] > SBaseUser.FIELD_VIRAL_STATUS_START) {
				questPass = true;
			}
		}

		public void passEnterInGroup(){
			this.enterInGroup (1);
		}

		public void enterInGroup(int flag){}

		public void postOnWall(int postId){
			Debug.Log ("SViralQuestLocation  postOnWall > ");
			// Only postId 1 counts as posted. Defaults are not filled in here, so the saved client
			// view has only the keys questData already holds.
			questData [SBaseUser.FIELD_VIRAL_WALL_POST] = (postId == 1);
			LocalServer.instance.user.setViralQuest (convertToClientView (questData));
		}

		/// <summary>
		/// Gets the quest data.
		/// </summary>
		/// <returns>The data.</returns>
		public JsonData getData(){
			JsonData responceData = new JsonData();
			responceData.SetJsonType (JsonType.Object);

			// Runs first so that missing fields exist and a finished quest is already complete;
			// the lookups below rely on those fields being present.
			this.isComplete ();

			// Once the reward is taken, questData itself is returned, so setting "s" to 1 changes
			// questData too.
			if (questData != null && questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS) && (int)questData[SBaseUser.FIELD_VIRAL_STATUS] == SBaseUser.FIELD_VIRAL_STATUS_REWARD_GET) {
				responceData = questData;
				responceData ["s"] = 1;
				return responceData;
			}

			if (questData != null) {
				responceData ["g"] = 1;
				responceData ["w"] = bool.Parse (questData [SBaseUser.FIELD_VIRAL_WALL_POST].ToString ());
				responceData ["i"]	= new JsonData ();
				// "m" is the target and "h" the current count; after one invited friend, i = {m:
				// 3, h: 1}.
				responceData ["i"] ["m"] = MAX_NEED_FRIENDS;
				responceData ["i"] ["h"] = questData [SBaseUser.FIELD_VIRAL_INVITE_FRIENDS];
				responceData ["l"] = new JsonData ();
				responceData ["l"] ["m"] = MAX_NEED_LEVELS;
				responceData ["l"] ["h"] = questData [SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count;
				responceData ["s"] = (int)questData [SBaseUser.FIELD_VIRAL_STATUS];

				if (questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS) && (int)questData [SBaseUser.FIELD_VIRAL_STATUS] == SBaseUser.FIELD_VIRAL_STATUS_COMPLETE) {
					responceData ["r"] = this.getReward ();
				}
			}

			if (responceData == null || responceData.Count == 0)
				return null;

			return responceData;
		}

		public string getReward(){
			// The reward is a fixed string describing 10 money, not a nested JSON object.
			return "{ '"+REWARD_MONEY+"': 10}";
		}

		/// <summary>
		/// Check if all fields installed. Optional create and init them.
		/// </summary>
		/// <returns><c>true</c>, if quest ready for performing, <c>false</c> otherwise.</returns>
		public bool isComplete() {
			if(questPass) return true;

			if(questData != null && !questData.hasOwnProperty(SBaseUser.FIELD_VIRAL_STATUS)) {
				initFields();
				LocalServer.instance.user.setViralQuest(convertToClientView(questData));
			}

			if (questData != null) {
				int group_connect = 0;

				// The group flag may be stored as a bool or as an int; both are reduced to 0 or 1.
				if(questData[SBaseUser.FIELD_VIRAL_GROUP_CONNECT].IsBoolean){
					group_connect = (bool)questData [SBaseUser.FIELD_VIRAL_GROUP_CONNECT] ? 1 : 0;
				} else {
					group_connect = (int)questData [SBaseUser.FIELD_VIRAL_GROUP_CONNECT];
				}

				if (!questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS) || (int)questData [SBaseUser.FIELD_VIRAL_STATUS] == SBaseUser.FIELD_VIRAL_STATUS_START) {
					// Example: group 1, wall post true, 3 invites and 15 passed levels mark the
					// quest complete with the current server time; 2 invites leave it at the start
					// status.
					if (group_connect == 1 && 
						bool.Parse(questData [SBaseUser.FIELD_VIRAL_WALL_POST].ToString ()) &&
						(int)questData [SBaseUser.FIELD_VIRAL_INVITE_FRIENDS] >= MAX_NEED_FRIENDS &&
						questData [SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count >= MAX_NEED_LEVELS) {
						questData [SBaseUser.FIELD_VIRAL_STATUS_TIME] = Game.instance.serverTime;
						questData [SBaseUser.FIELD_VIRAL_STATUS] = SBaseUser.FIELD_VIRAL_STATUS_COMPLETE;
						LocalServer.instance.user.setViralQuest (convertToClientView (questData));
						return true;
					}
				}
			}

			return false;
		}

		public void initFields() {
			// Each default is written only when its key is missing, so existing progress is kept.
			if (!questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS_TIME)) {
				questData [SBaseUser.FIELD_VIRAL_STATUS_TIME] = Game.instance.serverTime;
			}

			if (!questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS)) {
				questData [SBaseUser.FIELD_VIRAL_STATUS] = SBaseUser.FIELD_VIRAL_STATUS_START;
			}

			if (!questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_GROUP_CONNECT)) {
				questData [SBaseUser.FIELD_VIRAL_GROUP_CONNECT] = false;
			}

			if (!questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_WALL_POST)) {
				questData [SBaseUser.FIELD_VIRAL_WALL_POST] = false;
			}

			if (!questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_INVITE_FRIENDS)) {
				questData [SBaseUser.FIELD_VIRAL_INVITE_FRIENDS] = 0;
			}

			if (!questData.hasOwnProperty (SBaseUser.FIELD_VIRAL_LEVEL_PASS)) {
				questData [SBaseUser.FIELD_VIRAL_LEVEL_PASS] = new JsonData ();
				questData [SBaseUser.FIELD_VIRAL_LEVEL_PASS].SetJsonType (JsonType.Array);
			}
		}

		public void checkLastPassLevel(){
			lastPassLevel = levelIsAccess ();
		}

		/// <summary>
		/// Call if level passed. Register it if it matches criteria
		/// </summary>
		/// <param name="levelId">Level identifier.</param>
		public bool passLevel(int levelId, int lastOpenLevel){
			if(questPass) return true;
			// Example: with nothing cached, lastOpenLevel 10 is below SHOW_AFTER_LEVEL and the
			// pass is ignored, while 20 is accepted and cached.
			if (levelIsAccess (lastOpenLevel) == -1)
				return false;

			if (questData.hasOwnProperty ("l")) {
				int cl_size = questData [SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count;
				bool contain = false;
				foreach (var item in questData[SBaseUser.FIELD_VIRAL_LEVEL_PASS]) {
					if (int.Parse (item.ToString ()) == levelId) {
						contain = true;
						break;
					}
				}
				// The list holds at most MAX_NEED_LEVELS entries, with each level id stored once.
				if (cl_size < MAX_NEED_LEVELS && !contain) {
					questData ["l"].Add (levelId);
				}
			} else {
				questData ["l"] = new JsonData();
				questData ["l"].SetJsonType(JsonType.Array);
				questData ["l"].Add (levelId);
			}
			LocalServer.instance.user.setViralQuest (convertToClientView (questData));
			return true;
		}

		/// <summary>
		/// Convert to client view.
		/// </summary>
		/// <returns>The to client view.</returns>
		/// <param name="jsonData">JSON data.</param>
		private JsonData convertToClientView(JsonData jsonData){
			JsonData responceData = new JsonData();
			responceData.SetJsonType (JsonType.Object);

			if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS) && (int)jsonData[SBaseUser.FIELD_VIRAL_STATUS] == SBaseUser.FIELD_VIRAL_STATUS_REWARD_GET) {
				// A rewarded quest is passed through as the same object, with "s" set to 1.
				responceData = jsonData;
				responceData ["s"] = 1;
			} else {
				if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_GROUP_CONNECT)) {
					// "g" is set to true whenever the key exists, whatever value it holds.
					responceData ["g"] = true;
				}

				if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_WALL_POST)) {
					responceData ["w"] = bool.Parse(jsonData [SBaseUser.FIELD_VIRAL_WALL_POST].ToString ());
				}

				if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_INVITE_FRIENDS)) {
					responceData ["i"] = new JsonData ();
					responceData ["i"] ["m"] = MAX_NEED_FRIENDS;
					// The client view nests the invite count as {m, h}, and convertToServerView
					// reads it back from "h".
					responceData ["i"] ["h"] = jsonData [SBaseUser.FIELD_VIRAL_INVITE_FRIENDS];
				}

				if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_LEVEL_PASS)) {
					responceData ["l"] = new JsonData ();
					responceData ["l"] ["m"] = MAX_NEED_LEVELS;
					responceData ["l"] ["h"] = jsonData [SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count;
				}

				if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS)) {
					responceData ["s"] = (int)jsonData [SBaseUser.FIELD_VIRAL_STATUS];
				}

				if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS) && (int)jsonData [SBaseUser.FIELD_VIRAL_STATUS] == SBaseUser.FIELD_VIRAL_STATUS_COMPLETE) {
					responceData ["r"] = this.getReward ();
				}
			}

			return responceData;
		}

		/// <summary>
		/// Convert to server view.
		/// </summary>
		/// <returns>The to server view.</returns>
		/// <param name="jsonData">JSON data.</param>
		private JsonData convertToServerView(JsonData jsonData){
			JsonData responceData = new JsonData ();
			responceData.SetJsonType (JsonType.Object);

			if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_GROUP_CONNECT)) {
				responceData ["g"] = 1;
			}

			if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_WALL_POST)) {
				if (jsonData [SBaseUser.FIELD_VIRAL_WALL_POST].IsBoolean) {
					responceData ["w"] = (bool)jsonData [SBaseUser.FIELD_VIRAL_WALL_POST];
				} else {
					// Wall-post values that are not bools are parsed as ints, and only 1 counts as
					// true.
					responceData ["w"] = (int.Parse(jsonData [SBaseUser.FIELD_VIRAL_WALL_POST].ToString()) == 1);
				}
			}

			if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_INVITE_FRIENDS)) {
				responceData [SBaseUser.FIELD_VIRAL_INVITE_FRIENDS] = (int)jsonData [SBaseUser.FIELD_VIRAL_INVITE_FRIENDS]["h"];
			}

			if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_LEVEL_PASS)) {
				responceData [SBaseUser.FIELD_VIRAL_LEVEL_PASS] = new JsonData ();
				responceData [SBaseUser.FIELD_VIRAL_LEVEL_PASS].SetJsonType (JsonType.Array);

				// The stored level list is not read back; it is rebuilt as consecutive levels from
				// SHOW_AFTER_LEVEL up to the saved last level, capped at MAX_NEED_LEVELS. Example:
				// last level 20 gives [17, 18, 19, 20], last level 40 gives 17 to 31, and any
				// value below 17 gives an empty list.
				int lastLevel = int.Parse (LocalDataManager.getDataByKey ("p", "c").ToString ());
				for (int i = SHOW_AFTER_LEVEL; i <= lastLevel; i++) {
					if( responceData [SBaseUser.FIELD_VIRAL_LEVEL_PASS].Count >= MAX_NEED_LEVELS)
						break;
					responceData [SBaseUser.FIELD_VIRAL_LEVEL_PASS].Add (i);
				}
			}

			if (jsonData.hasOwnProperty (SBaseUser.FIELD_VIRAL_STATUS)) {
				responceData ["s"] = (int)jsonData [SBaseUser.FIELD_VIRAL_STATUS];
			}

			return responceData;
		}

		public int levelIsAccess(int lastOpenLevel = -1) {
			if (lastPassLevel == -1) {
				if (lastOpenLevel == -1) {
					lastOpenLevel = LocalServer.instance.progress.getLastLevel ();
				}

				// A level below the threshold returns -1 without being cached, so a later call can
				// still succeed; once a level is cached, the argument and progress are ignored.
				if (lastOpenLevel < SHOW_AFTER_LEVEL) {
					return -1;
				} else {
					lastPassLevel = lastOpenLevel;
				}
			}
			return lastPassLevel;
		}
	}
}
