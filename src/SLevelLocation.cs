/*
 * Applies level start and completion to the LocalServer.instance state. start records the started
 * level, charges energy unless infinite energy is active, and consumes the chosen items. complete
 * pays gold, refunds energy for passed levels, updates the map, tasks, bonus levels, last level
 * and map id, then grants rewards. start must run first, because it sets
 * lastLevelWasStartedWithInfiniteEnergy, which complete reads to decide the refund. Star rewards
 * feed the chest in setChestData, and changes are persisted through progress.save, SItem.save and
 * STask.save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Server;
using LitJson;
using externalLib;
using utils;

public class SLevelLocation
{
	private const int CHEST_CLOSED = 0;
	private const int CHEST_READY_TO_OPEN = 1;
	private const int CHEST_OPENED = 2;

	// Last activated action
	private JsonData activeActions;

	/// <summary>
	/// Stars from the last completion, taken from getPassLevelStars.
	/// </summary>
	private int giveStars;
	
	/// <summary>
	/// Methood mark level as started and decrease energy
	/// </summary>
	/// <param name="levelId">Level identifier.</param>
	/// <param name="itemsList">Items list.</param>
	public void start(int levelId, string itemsList)
	{
		// A level still marked as started gets addProductsForNewest before the new level replaces
		// it. Completion resets the started level to -1, so only a level that was never completed
		// reaches this branch.
		if(LocalServer.instance.progress.getStartedLevel() >= 0)
		{
			LocalServer.instance.user.addProductsForNewest(LocalServer.instance.progress.getStartedLevel());
		}
		LocalServer.instance.progress.checkLevelOnBlock(levelId);
		LocalServer.instance.progress.setStartedLevel(levelId);
		LocalServer.instance.progress.save();
		int energy = LocalServer.instance.gameXML.getLevelEnergy(levelId, false);
		
		
		// Energy is refreshed before the infinite-energy check and the charge.
		LocalServer.instance.user.updateEnergy();
		if(LocalServer.instance.user.getInfinityEnegryTime() < LocalServer.instance.unixTime)
		{
			// Level 0 is free until it has been won once: with levelId 0 and a win count of 0, no
			// energy is taken.
			if(levelId !=0 || LocalServer.instance.progress.getLevelWinCount(levelId) >=1)
			{
				LocalServer.instance.user.decEnergy(energy);
			}
			// complete reads this flag, so its refund matches whether energy was actually charged.
			LocalServer.instance.user.lastLevelWasStartedWithInfiniteEnergy = false;
		}
		else
		{
			LocalServer.instance.user.lastLevelWasStartedWithInfiniteEnergy = true;
		}
			
		SItem items = new SItem();
		
		
		items.useItems(itemsList);
		items.save();
	}

	/// <summary>
	/// Method mark level as complete
	/// </summary>
	/// <param name="levelId">Level identifier.</param>
	/// <param name="gold">User gold count after level end.</param>
	/// <param name="tasksList">Levelic list before it start.</param>
	/// <param name="addItems">New item list with level items</param>
	/// <param name="statusPassedLevel">if set to <c>true</c> [bonus passed].</param>
	/// <param name="winCount">Spined count</param>
	/// <param name="moneyCount">Money count</param>
	/// <param name="attemtps">Attempts count</param>
	/// <param name="isGold">if set to <c>true</c> [is gold reward].</param>
	public void complete(int levelId, int gold, JsonData tasksList, string addItems, bool statusPassedLevel, int winCount, int moneyCount, int attemtps, bool isGold)
	{
		// Add money to user
		LocalServer.instance.user.addGold(moneyCount);

		// Mirrors the charge in start with the same level-0 rule, so a passed level returns the
		// energy it cost.
		if (statusPassedLevel == true && !LocalServer.instance.user.lastLevelWasStartedWithInfiniteEnergy)
		{
			int energy = LocalServer.instance.gameXML.getLevelEnergy(levelId, false);
			if (levelId != 0 || LocalServer.instance.progress.getLevelWinCount(levelId) >= 1)
			{
				LocalServer.instance.user.addEnergy(energy);
			}
		}
		LocalServer.instance.progress.checkLevelOnBlock(levelId);

		// Update user map
		XmlNode bonusData = LocalServer.instance.progress.updateMap(levelId, gold, statusPassedLevel, winCount, attemtps, isGold);
		int passStars = LocalServer.instance.progress.getPassLevelStars();
		setGivenStars(passStars);
		// With no stars, addProductsForNewest runs for the last level.
		if (passStars <= 0)
		{
			LocalServer.instance.user.addProductsForNewest(LocalServer.instance.progress.getLastLevel());
		}
		// Clearing the started level stops the next start from treating this level as unfinished.
		LocalServer.instance.progress.setStartedLevel(-1);
		
		STask task = new STask();
		task.updateTasks(tasksList);

		// Without bonus data from updateMap, the offers, bonus levels, last level and map id are
		// left unchanged.
		if (bonusData != null)
		{
			SOfferLocation offerLocationProgress = new SOfferLocation();
			if (offerLocationProgress.activateActionByLevel(levelId))
			{
				setActiveActions(Server.LocalServer.instance.user.getActiveActionData());
			}

			// After level 13, the action with id 1010 is also added and becomes the stored active
			// actions.
			if (levelId == 13)
			{
				offerLocationProgress = new SOfferLocation();
				activeActions = offerLocationProgress.addActiveAction(1010);
				setActiveActions(activeActions);
			}

			// Update bonus data
			LocalServer.instance.user.addBonus(bonusData);

			// Add items to user
			if (bonusData.ChildNodes.Count > 0)
			{
				SItem sItems = new SItem();
				foreach(XmlNode item in bonusData.ChildNodes)
				{
					sItems.addItem(XmlDataAdapter.attrAsString(item, "id"), XmlDataAdapter.attrAsInt(item, "count", false), false);
				}
				
				sItems.save();
			}

			List<int> bonusLevelsToAdd;
			List<XmlNode> bonus_levels = XmlDataAdapter.getChildrenOfType(LocalServer.instance.gameXML["bonusLevels"], "level");

			bonusLevelsToAdd = new List<int>();
			// Only the first bonus level whose openingLevel equals levelId is taken, so the list
			// holds at most one id.
			foreach (XmlNode bl in bonus_levels)
			{
				if (XmlDataAdapter.attrAsInt(bl, "openingLevel", false) == levelId)
				{
					bonusLevelsToAdd.Add(XmlDataAdapter.attrAsInt(bl, "id", false));
					break;
				}
			}

			if (bonusLevelsToAdd.Count > 0)
			{
				JsonData bonusMap = LocalServer.instance.progress.getBonusMap();
				// An empty array is turned into an object so that entries can be added by key.
				if (bonusMap != null && bonusMap.IsArray && bonusMap.Count == 0)
				{
					bonusMap.SetJsonType(JsonType.Object);
				}
				for (int i = 0; i < bonusLevelsToAdd.Count; i++)
				{
					int lId = bonusLevelsToAdd[i];
					XmlNode bonusLevelnode = XmlDataAdapter.findChild(LocalServer.instance.gameXML["bonusLevels"], (x) => XmlDataAdapter.attrAsInt(x, "id", false) == lId);

					if (bonusLevelnode != null)
					{
						int activedTime = XmlDataAdapter.attrAsInt(bonusLevelnode, "activedTime", false);

						// For example, a unixTime of 1000 and an activedTime of 86400 give an
						// expiry of 87400.
						int expiryTime = LocalServer.instance.unixTime + activedTime;

						string key = SBonusLevelProgress.ID_KEY_PREFIX + XmlDataAdapter.attrAsInt(bonusLevelnode, "id", false);
						// An existing entry is left as it is, so reopening a bonus level keeps its
						// records and original expiry.
						if (!bonusMap.hasOwnProperty(key))
						{
							bonusMap[key] = new JsonData();
							bonusMap[key][SBonusLevelProgress.KEY_GOLD_RECORD] = 0;
							bonusMap[key][SBonusLevelProgress.KEY_EXPIRED_TIME] = expiryTime;
							bonusMap[key][SBonusLevelProgress.KEY_STAR_RECORD] = 0;
						}
					}
					else
					{
						UnityEngine.Debug.LogWarningFormat("SLevelLocation :: complete >> WRONG BONUS LEVEL id = {0}", lId);
					}
				}

				LocalServer.instance.progress.setBonusMap(bonusMap);
			}

			// Completing level 4 with a last level of 3 or 5 sets it to 5, while a last level of 7
			// stays 7. The chiefshelp entry rewarded after this level is opened in the same step.
			if (LocalServer.instance.progress.getLastLevel() <= levelId + 1)
			{
				LocalServer.instance.progress.setLastLevel(levelId + 1);
				XmlNode chiefshelpLocation = XmlDataAdapter.findChild(LocalServer.instance.gameXML["chiefshelp"], (x) => XmlDataAdapter.attrAsInt(x, "reward_after_level", false) == levelId);
				if (chiefshelpLocation != null)
				{
					int chId = XmlDataAdapter.attrAsInt(chiefshelpLocation, "id", false);
					LocalServer.instance.progress.updateChiefshelp(chId, SBaseProgress.CHIEFSHELP_STATUS_OPEN);
				}
			}

			// opening new map according to level progress
			int newMapId = LocalServer.instance.progress.calculateMapId();
			if (LocalServer.instance.progress.getMapId() != newMapId)
			{
				LocalServer.instance.progress.setMapId(newMapId);
			}
		}
		
		// Item rewards are applied only when the string is non-empty.
		if (addItems.Length > 0)
		{
			addReward(addItems);
		}
		
		LocalServer.instance.progress.save();
		task.save();
	}

	/// <summary>
	/// Add reward after lvl win with transform items from string to JsonData
	/// </summary>
	/// <param name="addItems">Add items to data string with reward </param>
	public void addReward(string addItems)
	{
		if (string.IsNullOrEmpty(addItems))
			return;
		// addItems is a JSON object that maps item ids to counts.
		JsonData addItemsJson = Json.ToObject(addItems);

		SItem sItems = null;
		foreach(string itemKey in addItemsJson.Keys)
		{
			// Energy goes straight to the user, stars go to the chest, and "money" entries are
			// skipped. Every other id is added to one lazily created SItem, which is saved once at
			// the end.
			int itemValue = (int)addItemsJson[itemKey];
			if (itemKey == ItemIds.ENERGY)
			{
				LocalServer.instance.user.addEnergy(itemValue);
				continue;
			}

			if(itemKey == ItemIds.STARS)
			{
				setChestData(itemValue);
				continue;
			}
			else if (itemKey == "money") continue;


			if (sItems == null)
				sItems = new SItem();
			
			sItems.addItem(itemKey, itemValue, false);
		}
		if (sItems != null)
			sItems.save();
	}

	/// <summary>
	/// Add chest to user progress or add counts to current chest
	/// </summary>
	/// <param name="count">Counter to add in chest</param>
	public void setChestData(int count)
	{
		if(count <= 0)
			return;

		int chestId = -1;
		// Round-tripping through JSON copies the chest list, so edits stay local until setChest.
		JsonData progressJson = Json.ToObject(Json.ToJson(LocalServer.instance.progress.getChest(), false ,false));
		
		if(progressJson != null)
		{
			// The last chest in the list is the one that receives the stars.
			JsonData lastChestData = progressJson.Cast<JsonData>().Last();
			chestId = (int)lastChestData["i"];
		}
		if(chestId != -1)
		{
			JsonData chestData = LocalServer.instance.progress.getChestDataFromList(chestId);
			if (chestData != null)
			{
				//!如果宝箱已开出则不添加计数
				if((int)chestData["s"] == CHEST_OPENED)
				{
					return;
				}
				//!更新宝箱数据
				JsonData jsonArray = new JsonData();
				jsonArray.SetJsonType(JsonType.Array);
				if(progressJson != null)
				{
					foreach(JsonData chest in progressJson)
					{
						jsonArray.Add(chest);
					}
				}

				// partId is the chest's own "i" value, used to find its entry in the copied list.
				int partId = Convert.ToInt32(chestData["i"].ToString());

				// need_stars is read from the chests config entry with this id.
				int needVal = XmlDataAdapter.attrAsInt(XmlDataAdapter.findChild(LocalServer.instance.gameXML["chests"], (x) => XmlDataAdapter.attrAsInt(x, "id", false) == chestId), "need_stars", false);

				for(int i=0; i<jsonArray.Count; i++)
				{
                    if (jsonArray[i].hasOwnProperty("i") && (int)jsonArray[i]["i"] == partId)
					{
						// Example: with need 10, a stored count of 8 and count 5, the total of 13
						// reaches 10, a closed chest becomes ready, and the count is capped at 10.
						// With count 1, the total of 9 stays below the need, the chest is set
						// closed, and 9 is kept.
						jsonArray[i]["t"] = (int)chestData["t"] + count;
						if((int)jsonArray[i]["t"] >= needVal && (int)chestData["s"] == CHEST_CLOSED)
						{
							jsonArray[i]["s"] = CHEST_READY_TO_OPEN;
						}
						else if((int)jsonArray[i]["t"] < needVal)
						{
							jsonArray[i]["s"] = CHEST_CLOSED;
						}

						if((int)jsonArray[i]["t"] < needVal)
							break;
						
						jsonArray[i]["t"] = needVal;
                        break;
					}
				}

				// The list is copied into a fresh array before it is stored in progress.
				JsonData resultArray = new JsonData();
				resultArray.SetJsonType(JsonType.Array);
				foreach(JsonData chest in jsonArray)
				{
					resultArray.Add(chest);
				}
				LocalServer.instance.progress.setChest(resultArray);
				LocalServer.instance.progress.save();
			}
			else
			{
				// With no stored data for the id, a new chest is created starting with count
				// stars.
				LocalServer.instance.progress.createChest(chestId, count);
				LocalServer.instance.progress.save();
			}
		}
	}

	/// <summary>
	/// Update blocked post in user progress.
	/// </summary>
	/// <param name="id">ID of the blocked post.</param>
	public void blockPost(int id)
	{
		// The key price comes from the posts config entry with this id, and it is deducted before
		// the post is updated in progress.
		int key_price = XmlDataAdapter.attrAsInt(XmlDataAdapter.findChild(LocalServer.instance.gameXML["posts"], (x) => XmlDataAdapter.attrAsInt(x, "id", false) == id), "price", false);
		LocalServer.instance.user.decKeys(key_price);
		LocalServer.instance.progress.updateBlockPost(id);

		LocalServer.instance.progress.save();
	}

	public void setActiveActions(JsonData a) { activeActions = a; }
	public JsonData getActiveActions() { return activeActions; }

	public int getGivenStars() { return giveStars; }
	public void setGivenStars(int a) { giveStars = a; }
}
