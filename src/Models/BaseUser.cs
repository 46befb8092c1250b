/*
 * Holds one user's profile and per-level progress parsed from server JSON. initialization fills
 * the profile fields from one JSON object. It rebuilds the ordinary-level progress list and the
 * bonus-level dictionary from a second object. getLocationScore then reads gold totals out of
 * those two collections, and age works out whole years from the stored birthday string. The
 * progress collections are replaced only when a non-empty progress object arrives, so earlier data
 * survives calls that pass null. The log comes in through the constructor and is kept for
 * subclasses.
 */
using Engine;

using LitJson;

using Zenject;
using utils;

using app;
using Xmls;

using System;

namespace Models
{
  /// <summary>
  ///   Entities Progression User, Which We Get From Server
  /// </summary>
  [Serializable]
  public class BaseUser : IDynamicLanguage
  {
    #region Members

    /// <summary>
    ///   Network User Id
    /// </summary>
    public string uid;

    /// <summary>
    /// User's currentFloor 
    /// </summary>
    private int _currentFloor;
    public int currentFloor { get { return _currentFloor; } set { _currentFloor = value; } }

    /// <summary>
    /// Get firstname
    /// </summary>
    private string _firstname;

    public string firstname {
      get {
        return _firstname;
      }
      set {
        _firstname = value;
      }
    }

    /// <summary>
    /// Get lastname
    /// </summary>
    public string lastname;

    /// <summary>
    ///   Gender*
    /// </summary>
    private string _gender;
    public string gender { get { return _gender; } set { _gender = value; } }
    
    /// <summary>
    /// Url To Mini Image (Small)
    /// </summary>
    private string _imageUrl;
    public string imageUrl { get { return _imageUrl; } set { _imageUrl = value; } }

    /// <summary>
    /// Url To Mine Image (Big)
    /// </summary>
    private string _bigImageUrl;
    public string bigImageUrl { get { return _bigImageUrl; } set { _bigImageUrl = value; } }
    
    /// <summary>
    /// MaxLevel Of User
    /// </summary>
    public int level { get; set; }

    /// <summary>
    /// Bonus-level progress keyed by level id. It stays null until initialization receives progress
    /// data, and getLocationScore treats that as a score of 0.
    /// </summary>
    protected System.Collections.Generic.Dictionary<int, MapProgressData> _bonusLevels;

    /// <summary>
    /// Ordinary-level progress in server order. It starts empty and is cleared and refilled by each
    /// initialization call that carries progress.
    /// </summary>
    protected System.Collections.Generic.List<MapProgressData> _mapProgres = new System.Collections.Generic.List<MapProgressData>();

    protected readonly ILog _log;

    /// <summary>
    /// Raw VIP value from the progress key "v". Any non-zero value makes isVip true, and the old
    /// value is kept when the key is absent.
    /// </summary>
    public int _vipStatus;
    public bool isVip { get { return _vipStatus != 0; } }
    
    /// <summary>
    /// Birthday text exactly as received. age parses it again on every read.
    /// </summary>
    private string _birthday;
    #endregion

    #region Constructor
    public BaseUser(ILog log)
    {
      _log = log;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Initialization User
    /// </summary>
    /// <param name="friendData">Friend User Data</param>
    /// <param name="mapProgres">User Levels Data</param>
    public virtual void initialization(JsonData friendData, JsonData mapProgres = null)
    {
      // A null friendData leaves every profile field as it was, so a call can update progress
      // alone.
      if (friendData != null)
      {
        uid = (string)friendData["id"];
        firstname = (string)friendData["firstname"];
        lastname = (string)friendData["lastname"];
        imageUrl = (string)friendData["imageUrl"];
        bigImageUrl = (string)friendData["bigImageUrl"];
        gender = (string)friendData["gender"];
        _birthday = (string)friendData["birthday"];
      }

      // Progress is rebuilt only for a non-null, non-empty object. "m" holds the per-level
      // entries, "c" the max level and "bm" the bonus levels.
      if (mapProgres != null && mapProgres.Count > 0)
      {
        _mapProgres.Clear();
        for (int i = 0; i < mapProgres["m"].Count; i++)
        {
          JsonData item = mapProgres["m"][i];
          var mapData = new MapProgressData();
          // The id goes through ToString and int.Parse, so it is accepted as long as its text is
          // an integer.
          mapData.Id = int.Parse(item["i"].ToString());
          mapData.GoldCount = JsonDataAdapter.toInt(item["g"]);
          mapData.StarsCount = JsonDataAdapter.toInt(item["s"]);

          // Win count, attempts and the gold flag are optional and stay at their defaults (0, 0,
          // false) when absent.
          if (JsonDataAdapter.hasOwnProperty(item, "w"))
          {
            mapData.WinCount = JsonDataAdapter.toInt(item["w"]);
          }
          if(JsonDataAdapter.hasOwnProperty(item, "at"))
          {
            mapData.Attempts = JsonDataAdapter.toInt(item["at"]);
          }
          if (JsonDataAdapter.hasOwnProperty(item, "ig"))
          {
            // Boolean.Parse on the text form accepts true or false in any letter case and throws
            // on anything else.
            mapData.IsGold = Boolean.Parse(item["ig"].ToString());
          }
          _mapProgres.Add(mapData);
        }
        // The max level comes from "c", not from the number of entries in "m".
        level = (int)mapProgres["c"];
        _bonusLevels = MUserParsingHelper.parseBonusLevels(mapProgres["bm"]);

        if (JsonDataAdapter.hasOwnProperty(mapProgres, "v"))
          _vipStatus = (int)mapProgres["v"];
      }

    }

    /// <summary>
    ///   Gets the level of the score.
    /// </summary>
    /// <param name="locIdTxt">Loc identifier text.</param>
    public int getLocationScore(string locIdTxt, bool isBonus = false)
    {
      // int.Parse throws on non-numeric text; for example "7" selects location 7.
      int locId = int.Parse(locIdTxt);
      if (isBonus)
      {
        // For bonus levels, a missing dictionary or an unknown id yields 0 instead of throwing.
        return (_bonusLevels == null || !_bonusLevels.ContainsKey(locId)) ? 0 : _bonusLevels[locId].GoldCount;
      }

      // Ordinary levels are searched by Id, not by index. The count check returns 0 when the list
      // has no more entries than locId; for example, 5 entries and locId 5 give 0.
      return (_mapProgres == null || _mapProgres.Count <= locId) ? 0 : _mapProgres.Find(x => x.Id == locId).GoldCount;
    }

    /// <summary>
    /// Per-level progress record shared with MLocation and MMap. Neither parser here sets
    /// ActiveDate.
    /// </summary>
    [Serializable]
    public class MapProgressData
    {
      public int Id;
      public int GoldCount;
      public int StarsCount;
      public int WinCount;
      public long ActiveDate;
      public int Attempts;
      public bool IsGold;
    }

    #endregion

    /// <summary>
    /// Empty language-change hook that subclasses can override.
    /// </summary>
    public virtual void changeLanguage()
    {
      
    }

    public int age
    {
      get
      {
        DateTime parsedDate;
        // A null or unparsable birthday gives an age of 0.
        if (DateTime.TryParse(_birthday, out parsedDate))
        {	
          // Elapsed days are divided by an average year length and truncated by the cast; for
          // example, 7305 days gives about 20.0 and returns 20.
          var days = ((DateTime.Now - parsedDate).TotalDays / 365.24249267578125);
          return (int)days;
        }
        else 
          return 0;
      }
    }
    public string birthday
    {
      get
      {
        return _birthday;
      }
    }
  }
}
