/*
 * Keeps launch variables as a JSON tree cached in player prefs under "FV_KEY", with values read
 * and written in its "init" block. Construction loads the cache, overlays a user id saved in
 * PlayerPrefs, passes it through update and stamps the current time. update replaces the whole
 * tree and hands any "auth" block to LocalDataManager and the FB reward flag before re-caching.
 * setVar writes into "init" and also tracks user and owner ids in PlayerPrefs. updateHost rewrites
 * dependent URLs after a host change.
 */
using Engine.Guid;
using Engine.Time;
using LitJson;
using UnityEngine;
using externalLib;
using utils;


public class FlashVars
{
	/// <summary>
	/// These are PlayerPrefs keys, kept apart from the JSON keys below; DL_KEY names a child of the
	/// auth block.
	/// </summary>
	const string KEY_USER_ID = "FV_KEY_USER_ID";
	const string KEY_OWNER_ID = "FV_KEY_OWNER_ID";
	const string DL_KEY = "dl";
	public const string KEY_FB_REWARD_CAN_BE_RECEIVED = "KEY_FB_REWARD_CAN_BE_RECEIVED";

	public static string REQUEST_URL = "REQUEST_URL";
	public static string STAT_URL = "STAT_URL";
	public static string URL_FOR_LOGGING = "URL_FOR_LOGGING";
	public static string URL_FOR_INSTALLS_DATA_RECEIVE = "URL_FOR_INSTALLS_DATA_RECEIVE";
	public static string DEFAULT_AVATAR_URL = "defaultAvatarUrl"; //url аватара игрока

	public static string USER_ID = "USER_ID"; //uid игрока
	public static string SOCIAL_USER_ID = "SOCIAL_USER_ID"; //uid игрока в соц сети
	public static string AUTH_KEY = "AUTH_KEY"; //код подтверждения
	public static string SESSION = "SESSION";
	public static string REDIRECT_URI = "REDIRECT_URI";
	public static string TEST_MODE = "TEST_MODE";
	public static string APP_ID = "APP_ID";

	public static string GROUP_ID = "GROUP_ID"; //uid местной группы

	public static string GROUP_LINK = "GROUP_LINK"; //url местной группы
	public static string SOCIAL_NETWORK = "SOCIAL_NETWORK"; //id соц-сети игрока
	public static string IS_REGISTER = "IS_REGISTER"; //новый пользователь или нет. true = finish registration NOW
	public static string HTTP_SERVER_UNIXTIME = "HTTP_SERVER_UNIXTIME"; //стартовое значение серверного таймстампа
	public static string REPORT_ERROR_LINKE = "REPORT_ERROR_LINK"; //ссылка для репорта ошибки в клиентскую службу поддержки
	public static string GAME_GUIDE = "GAME_GUID";
	public static string CURRENT_TIME = "CURRENT_TIME";
	public static string CURRENT_TIMESTAMP = "CURRENT_TIMESTAMP";
	public static string VERSION_OFFERS = "VERSION_OFFERS";
	public static string SECONDS_TO_MARGE_PROGRESS = "SECONDS_TO_MARGE_PROGRESS";
	public static string MERGE_AFTER_LVL_END = "MERGE_AFTER_LVL_END";
	public static string ACTIVE_CLIENT_VERSION = "ACTIVE_CLIENT_VERSION";

	public static string OWNER_ID = "OWNER_ID";

	/// <summary>
	/// getVar, setVar and initDefaultServerTime all index the "init" block of this tree directly.
	/// </summary>
	private JsonData _flashVars;
	private readonly ITime _time;
	private readonly IUserGuidProvider _userGuidProvider;
	public static string BLOCK__INIT = "init";
	public static string BLOCK__AUTH = "auth";

	public FlashVars(ITime time, IUserGuidProvider userGuidProvider)
	{
		_time = time;
		_userGuidProvider = userGuidProvider;
		init();
	}

	/// <summary>
	/// Only the owner id is forgotten; the saved user id stays in PlayerPrefs and init applies it
	/// again.
	/// </summary>
	public void reset()
	{
		PlayerPrefs.DeleteKey(KEY_OWNER_ID);
		init();
	}

	private void init()
	{
		string localData = LocalDataManager.getPrefsData("FV_KEY");
		Debug.Log("----------------------FLASHVARS----------------------------");
		Debug.Log(localData);
		Debug.Log("-----------------------------------------------------------");
		JsonData fvData = Json.ToObject(localData);

		// restoreUserId edits fvData before update copies it, so the saved id ends up in the new
		// tree and in the re-cached prefs.
		restoreUserId(fvData);
		update(fvData);

		// Must run after update, because update replaces _flashVars and would drop a timestamp
		// written earlier.
		initDefaultServerTime();
	}

	private void restoreUserId(JsonData fvData)
	{
		string restoredUserId = PlayerPrefs.GetString(KEY_USER_ID, "");
		if(!string.IsNullOrEmpty(restoredUserId)) {
			// Both ids take the saved value, so a locally saved id wins over whatever the cache
			// held.
			fvData[BLOCK__INIT][USER_ID] = restoredUserId;
			fvData[BLOCK__INIT][SOCIAL_USER_ID] = restoredUserId;
			}
		}

	private void initDefaultServerTime()
	{
		Debug.Log(" HTTP_SERVER_UNIXTIME " + _time.unixTimeStamp());
		_flashVars[BLOCK__INIT]["HTTP_SERVER_UNIXTIME"] = _time.unixTimeStamp();
	}

	public bool update(JsonData responce)
	{

		if(_flashVars != null)
			_flashVars.Clear();

		// Round-tripping through JSON text gives _flashVars its own copy, so later edits do not
		// reach responce.
		string jData = responce.ToJson();
		_flashVars = Json.ToObject(jData);

		// If present, the "auth" block is passed on and then removed, so it is not kept or cached;
		// the return value tells the caller whether it was there.
		bool  isUpdateUserInfoInclude = _flashVars.hasOwnProperty(BLOCK__AUTH);
		if(isUpdateUserInfoInclude) {
			LocalDataManager.updateAi(_flashVars[BLOCK__AUTH]);
			saveFbRewardPossibility(_flashVars);
			JsonDataAdapter.removeProperty(_flashVars, BLOCK__AUTH);
			}

		LocalDataManager.updatePrefs("FV_KEY", _flashVars);
		return isUpdateUserInfoInclude;
		}

	private void saveFbRewardPossibility(JsonData fvData)
	{
		bool fbRewardPossibility;
		// E.g. auth.dl = {s: false} stores 0; with no "dl" key the flag defaults to 1.
		if(fvData[BLOCK__AUTH].hasOwnProperty(DL_KEY)) {
			fbRewardPossibility = (bool)fvData["auth"][DL_KEY]["s"];
			}
		else {
			fbRewardPossibility = true;
			}

		PlayerPrefs.SetInt(KEY_FB_REWARD_CAN_BE_RECEIVED, fbRewardPossibility ? 1 : 0);
		}

	public object getVar(string key, object defaultValue = null)
	{
		// Only the "init" block is searched. OWNER_ID falls back to PlayerPrefs and returns ""
		// rather than defaultValue when nothing is saved.
		if(_flashVars[BLOCK__INIT].hasOwnProperty(key)) {
			return _flashVars[BLOCK__INIT][key];
			}
		if(key == OWNER_ID) {
			return PlayerPrefs.GetString(KEY_OWNER_ID, "");
			}
		return defaultValue;
		}

	public void setVar(string key, object value)
	{
		JsonData block = _flashVars[BLOCK__INIT];
		// Values must be non-null; ints are stored as numbers and anything else is cast to string.
		if(value.GetType() == typeof(int)) {
			block[key] = (int)value;
			}
		else {
			block[key] = (string)value;
			}

		_flashVars[BLOCK__INIT] = block;

		// An empty id or the device's own GUID is only logged. Any other id becomes the owner id
		// if none is saved, so the first non-local id is kept: with GUID g1, setting 42 then 77
		// leaves owner 42 and user 77. The user id is saved in every case.
		if(key == USER_ID) {
			string newUserId = (string)value;
			if(string.IsNullOrEmpty(newUserId) || newUserId == _userGuidProvider.getGuid()) {
				Debug.Log("SET_USER_ID: newUserId is local: " + newUserId);
				}
			else {
				string ownerId = PlayerPrefs.GetString(KEY_OWNER_ID, "");
				if(string.IsNullOrEmpty(ownerId)) {
					Debug.Log("SET_USER_ID: no ownerId. set ownerId = " + newUserId);
					PlayerPrefs.SetString(KEY_OWNER_ID, newUserId);
					}
				else {
					Debug.LogFormat("SET_USER_ID: have ownerId={0}, newId={1}", ownerId, newUserId);
					}
				}
			PlayerPrefs.SetString(KEY_USER_ID, newUserId);
			}
		}

	public void updateHost(string hostUrl)
	{
		Debug.Log("HOST_UPDATED: " + hostUrl);
		string oldHostUrl = getVar(REQUEST_URL).ToString();
		setVar(REQUEST_URL, hostUrl);
		setVar(STAT_URL, getVar(STAT_URL).ToString().Replace(oldHostUrl, hostUrl));
		setVar(URL_FOR_LOGGING, getVar(URL_FOR_LOGGING).ToString().Replace(oldHostUrl, hostUrl));

		// setVar does not write "FV_KEY" itself, so the new host is cached here.
		LocalDataManager.updatePrefs("FV_KEY", _flashVars);
		}
	}
