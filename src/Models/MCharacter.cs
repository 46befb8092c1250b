/*
 * Builds a helper character's reward list from its XML node and tracks whether its help is
 * available, completed or not completed. updateXML reads the currency attributes into fields, adds
 * the positive ones to rewardItems and then lets child nodes add or overwrite item counts. Last,
 * it takes the saved state from the current user. UpdateLocalState recomputes the state from the
 * user's level unless the help is completed or has been made free.
 */
using app;
using System.Collections.Generic;
using System.Xml;
using utils;

namespace Models
{
  public class MCharacter
  {
    public const int AVAILABLE = 0;
    public const int COMPLETED = 1;
    public const int NOT_COMPLETED = 2;

    public int id;
    public int rewardLevel;
    public int money;
    public int gold;
    public int keys;
    public int energy;
    public int unlim;
    public int state;
    public string hint;

    /// <summary>
    /// Maps reward id to amount. updateXML writes into it without clearing it, so repeated calls
    /// keep keys added earlier.
    /// </summary>
    public Dictionary<string, int> rewardItems = new Dictionary<string, int>();

    public MCharacter(XmlNode xml)
    {
      updateXML(xml);
    }

    public void updateXML(XmlNode xml)
    {
      id = XmlDataAdapter.attrAsInt(xml, "id");
      rewardLevel = XmlDataAdapter.attrAsInt(xml, "reward_after_level");

      money = XmlDataAdapter.attrAsInt(xml, "money");
      // Only positive amounts become rewards, so a value of 0 leaves the key out.
      if(money > 0)
      {
        rewardItems["money"] = money;
      }
      gold = XmlDataAdapter.attrAsInt(xml, "gold");
      if (gold > 0)
      {
        rewardItems["gold"] = gold;
      }
      energy = XmlDataAdapter.attrAsInt(xml, "energy");
      if (energy > 0)
      {
        rewardItems[ItemIds.ENERGY] = energy;
      }
      unlim = XmlDataAdapter.attrAsInt(xml, "unlim");
      if (unlim > 0)
      {
        rewardItems["energy"] = unlim;
      }

      hint = Game.instance.getText("CHIEFS_HELP_HINT_" + id);
      XmlNodeList items = xml.ChildNodes;
      if (items.Count > 0)
      {
        foreach(XmlNode it in items)
        {
          string itemId = XmlDataAdapter.attrAsString(it, "id");
          if(rewardItems.ContainsKey(itemId))
          {
            // A child with an existing id replaces the amount rather than adding to it; for
            // example, attribute money=100 and a child money count of 50 leave 50.
            rewardItems[itemId] = XmlDataAdapter.attrAsInt(it, "count");
          }
          else
          {
            rewardItems.Add(itemId, XmlDataAdapter.attrAsInt(it, "count"));
          }
        }
      }

      state = Game.instance.user.getChiefHelpState(id, rewardLevel);
    }

    public void UpdateLocalState(int userLevel)
    {
      if (state == COMPLETED || IsFree) return;
      // The help becomes available only when the level is strictly above rewardLevel; for example,
      // with rewardLevel 10, level 11 gives AVAILABLE and level 10 gives NOT_COMPLETED.
      state = userLevel > rewardLevel ? AVAILABLE : NOT_COMPLETED;
    }

    private bool _isFree;
    public bool IsFree
    {
      get
      {
        return _isFree;
      }
    }
    /// <summary>
    /// Once the character is free, UpdateLocalState no longer changes its state.
    /// </summary>
    public void free()
    {
      _isFree = true;
    }
  }
}
