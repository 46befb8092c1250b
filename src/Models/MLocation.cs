/*
 * Describes one map level by combining its XML definition with the player's progress. The
 * constructor looks up the level XML, falling back to the entry with id "0", and copies progress
 * through update. It then reads star thresholds, star rewards, difficulty, the hard flag, star
 * goals, recipes and the location type. getStarsByGold turns a gold amount into 0 to 3 stars using
 * the thresholds. getMoneyAmountByStar maps a star index to its money reward.
 */
using System.Xml;

using Xmls;
using utils;

using System.Collections.Generic;

using MapProgressData = Models.BaseUser.MapProgressData;
using System;
using app;

namespace Models
{
  /**
   * Модель одного уровня в мире
   */
  public class MLocation
  {
    public readonly int code;
    public readonly int goldForStar1;
    public readonly int goldForStar2;
    public readonly int goldForStar3;
    public readonly int moneyForStar1;
    public readonly int moneyForStar2;
    public readonly int moneyForStar3;
    public readonly int levelDifficulty;
    public readonly bool isLevelHard;
    public readonly XmlNode xml;
    public readonly List<DishXmlData> Dishes;
    /// <summary>
    /// Maps the index of each difficulty child to its starGoal. It is filled only for non-bonus
    /// levels.
    /// </summary>
    public Dictionary<int, int> starGoalData = new Dictionary<int, int>();
    public readonly LocationType LocationType;

    public int gold;
    public int stars;
    public long activedDate;
    public int winCount;
    public int attempts;
    public bool isGold;

    private GameXmlWrapper _gameXml;
    private readonly bool _isBonusLevel; // Является ли уровень бонусным

    public MLocation(int code, MapProgressData data, bool isBonusLevel, GameXmlWrapper gameXml)
    {
      this.code = code;
      _isBonusLevel = isBonusLevel;
      _gameXml = gameXml;
      Dishes = new List<DishXmlData>();

      // тут вернут null если нет уровня с id
      // где id == code
      xml = _gameXml.getLocation(code.ToString(), isBonusLevel);
      // поэтому если его нет, вернут дефолтный
      if (xml == null)
      {
        xml = _gameXml.getLocation("0", isBonusLevel);
      }

      // update touches only progress fields, so it does not depend on the attributes read below.
      update(data);

      goldForStar1 = utils.XmlDataAdapter.attrAsInt(xml, "star1");
      goldForStar2 = utils.XmlDataAdapter.attrAsInt(xml, "star2");
      goldForStar3 = utils.XmlDataAdapter.attrAsInt(xml, "star3");

      moneyForStar1 = utils.XmlDataAdapter.attrAsInt(xml, "levelReward1");
      moneyForStar2 = utils.XmlDataAdapter.attrAsInt(xml, "levelReward2");
      moneyForStar3 = utils.XmlDataAdapter.attrAsInt(xml, "levelReward3");

      if (XmlDataAdapter.hasOwnProperty(xml, "difficulty"))
        levelDifficulty = XmlDataAdapter.attrAsInt(xml, "difficulty");


      // The level is hard only when the attribute exists and equals 1.
      isLevelHard = XmlDataAdapter.hasOwnProperty(xml, "hard") && XmlDataAdapter.attrAsInt(xml, "hard") == 1;

      // Bonus levels skip the difficulty children. Other levels need a difficulty element in their
      // XML.
      if (!_isBonusLevel)
      {
        XmlNodeList childElements = xml["difficulty"].ChildNodes;
        for (int i = 0; i < childElements.Count; i++)
        {
          starGoalData.Add(i, utils.XmlDataAdapter.attrAsInt(xml["difficulty"].ChildNodes[i], "starGoal"));
        }
      }

      // Every level's XML needs a recipes element. Each child's id is turned into dish data
      // through the global game instance.
      for (int i = 0; i < xml["recipes"].ChildNodes.Count; i++)
      {
        int dishId = utils.XmlDataAdapter.attrAsInt(xml["recipes"].ChildNodes[i], "id");
        Dishes.Add(Game.instance.dishesXml.GetDishData(dishId));
      }

      // The attribute text must name a LocationType member, or Enum.Parse throws. When the
      // attribute is absent, the enum keeps its default.
      if (XmlDataAdapter.hasOwnProperty(xml, "locationType"))
        LocationType = (LocationType)Enum.Parse(typeof(LocationType), XmlDataAdapter.attrAsString(xml, "locationType"));
    }

    public int getMoneyAmountByStar(int starIndex)
    {
      int amount = 0;

      // Indexes outside 1 to 3 give 0.
      switch (starIndex)
      {
        case 1:
          amount = moneyForStar1;
          break;
        case 2:
          amount = moneyForStar2;
          break;
        case 3:
          amount = moneyForStar3;
          break;
      }
      return amount;
    }

    public void update(MapProgressData data)
    {
      // Null progress leaves the current values untouched.
      if (data != null)
      {
        gold = data.GoldCount;
        stars = data.StarsCount;
        winCount = data.WinCount;
        // The active date is kept only for bonus levels; ordinary levels store 0.
        activedDate = _isBonusLevel ? data.ActiveDate : 0;
        attempts = data.Attempts;
        isGold = data.IsGold;
      }
    }

    public int getStars()
    {
      return stars;
    }

    public int[] getGoldForStars()
    {
      return new int[] {goldForStar1, goldForStar2};
    }

    public int getStarsByGold(int value = -1)
    {
      int res = 0;
      // A negative argument, the default, means the stored gold is used.
      int currentValue = value >= 0 ? value : gold;
      // Thresholds are checked in order and each later hit overwrites the result; for example,
      // thresholds 100, 200 and 300 with 250 gold give 2, and 50 gold gives 0.
      if (goldForStar1 <= currentValue)
        res = 1;
      if (goldForStar2 <= currentValue)
        res = 2;
      if (goldForStar3 <= currentValue)
        res = 3;

      return res;
    }
  }
}
