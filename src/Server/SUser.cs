/*
 * Adds resource rules on top of SBaseUser's cached getters and setters: each add or dec method
 * reads a value, changes it, logs the change and writes the result back. Energy refills in steps
 * of 10 per ENERGY_RESTORE_TIME, counted from the stored energy time, and infinite energy extends
 * a stored end time. getActiveActionData filters the active actions by level and offer rules and
 * writes the filtered set back when it removed anything. updateTutorialNew merges tutorial
 * progress into the stored tutorial object.
 */
namespace Server
{
	using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using LitJson;
    using utils;
    using externalLib;

    public class SUser : SBaseUser
    {
        public static int START_LEVEL_PRODUCTS_MINIMUM = 10;

        /// <summary>
        /// Name of the time field in an active action; getActiveActionData copies only this field
        /// for timed actions.
        /// </summary>
        public static string FIELD_time = "time";

        public override void addProductsForNewest(int openLevel)
        {
        }

        /// <summary>
        /// проверка на корректность состояния турнира
        /// </summary>
        private bool isTournamentActive()
        {
			// Both ends are inclusive: with a start of 100 and an end of 200, times 100 and 200
			// count as active and 201 does not.
			int nowTime = LocalServer.instance.unixTime; 
			double startTime = LocalServer.instance.tourXML.getTourAttribute("start_time");
			double endTime = LocalServer.instance.tourXML.getTourAttribute("end_time");
            return (nowTime >= startTime && nowTime <= endTime);
        }

        /// <summary>
        /// field tr
        /// </summary>
        public override void addTournamentResource(int value)
        {
            // Zero or negative amounts, and calls outside the tournament window, leave the
            // resource unchanged.
            if (value > 0 && this.isTournamentActive())
            {
                int res = this.getTournamentResource();
                res += value;
                this.setTournamentResource(res);
            }
        }

        /// <summary>
        /// Reads the integer attributes gold, money and energy from the bonus node and grants each
        /// one only when it is present and positive; a null node grants nothing.
        /// </summary>
        public override void addBonus(XmlNode bonus)
        {
            if (bonus == null)
            {
                return;
            }
			// Это бонус за уровень, выгружен из файла, например было : <s1_gold gold="125" type="gold"/>
            if (XmlDataAdapter.hasOwnProperty(bonus, "gold") && XmlDataAdapter.attrAsInt(bonus, "gold") > 0)
            {
                addGold(XmlDataAdapter.attrAsInt(bonus, "gold"));
            }
            if (XmlDataAdapter.hasOwnProperty(bonus, "money") && XmlDataAdapter.attrAsInt(bonus, "money") > 0)
            {
                addMoney(XmlDataAdapter.attrAsInt(bonus, "money"));
            }
            if (XmlDataAdapter.hasOwnProperty(bonus, "energy") && XmlDataAdapter.attrAsInt(bonus, "energy") > 0)
            {
				// перед начислением бонусной энергии пересчитываем накопившуюся со временем энергию
                updateEnergy();
                addEnergy(XmlDataAdapter.attrAsInt(bonus, "energy"));
            }
        }

        /// <summary>
        /// The log gets the amount added, while setMoney then logs the resulting total.
        /// </summary>
        public override void addMoney(int value)
        {
            int money = getMoney();
            money += value;
            LocalDataManager.logResource(value, LocalDataManager.ResourseType.MONEY, LocalDataManager.OperationType.ADD);
            setMoney(money);
        }

        public override void addGold(int value)
        {
            int gold = this.getGold();
            gold += value;
            LocalDataManager.logResource(value, LocalDataManager.ResourseType.GOLD, LocalDataManager.OperationType.ADD);
            this.setGold(gold);
        }

        /// <summary>
        /// Clamps to the MAX_ENERGY constant, not to getMaxEnergy: energy 45 plus 10 gives 55,
        /// which is stored as 50.
        /// </summary>
        public override void addEnergy(int value)
        {
            int energy = getEnergy();
            energy += value;
            if (energy > MAX_ENERGY)
            {
                energy = MAX_ENERGY;
            }
            LocalDataManager.logResource(value, LocalDataManager.ResourseType.ENERGY, LocalDataManager.OperationType.ADD);
            setEnergy(energy);
        }

        /// <summary>
        /// Goes through setTokens, so if the lottery data has no "c" field the added tokens are not
        /// kept.
        /// </summary>
        public override void addLotteryTokens(int value)
        {
            int tValue = getTokens();
            tValue += value;
            setTokens(tValue);
        }

        /// <summary>
        /// Grants 10 energy for each full ENERGY_RESTORE_TIME (1200) since the energy time, up to
        /// max. The division is integer, so a partial step is dropped. With max 50, energy 10, time
        /// 1000 and now 3500: 2500 / 1200 gives 2 steps, energy becomes 30 and the time becomes
        /// 1000 + 2 * 1200 = 3400, which keeps the leftover 100 toward the next step. With now 4700
        /// there are 3 steps, energy reaches 50 and the time is reset to now.
        /// </summary>
        public override void updateEnergy()
        {
            int maxEnergy = getMaxEnergy();
            int energy = getEnergy();
            // At or above max nothing builds up and the energy time is left alone; decEnergy
            // restarts it once energy drops below max.
            if (energy >= maxEnergy)
            {
                return;
            }
            int energy_time = getEnergyTime();
            int power = (int)Math.Floor((double)((LocalServer.instance.unixTime - energy_time) / ENERGY_RESTORE_TIME));
            if (power == 0)
            {
                return;
            }
            power = power * 10;
            energy = Math.Min(maxEnergy, (energy + power));
            if (energy == maxEnergy)
            {
                energy_time = LocalServer.instance.unixTime;
            }
            else
            {
                energy_time += ((power / 10) * ENERGY_RESTORE_TIME);
            }
            setEnergy(energy);
            setEnergyTime(energy_time);
        }

        /// <summary>
        /// energy
        /// </summary>
        public override void decEnergy(int value)
        {
            // When this call takes energy from max or above to below max, the energy time is set
            // to now, so refilling counts from this moment. With max 50, energy 50 and value 5,
            // energy becomes 45 and the time resets; starting from 40, the running time is kept.
            int nowTime = LocalServer.instance.unixTime;
            int maxEnergy = getMaxEnergy();
            int energy = getEnergy();
            if (energy >= maxEnergy && (energy - value) < maxEnergy)
            {
                setEnergyTime(nowTime);
            }
            LocalDataManager.logResource(value, LocalDataManager.ResourseType.ENERGY, LocalDataManager.OperationType.DEC);
            energy -= value;
            setEnergy(energy);
        }

        /// <summary>
        /// money
        /// </summary>
        public override void decMoney(int value)
        {
            // The result is stored as computed; this method does not check that enough money is
            // available.
            int money = getMoney();
            money -= value;
            LocalDataManager.logResource(value, LocalDataManager.ResourseType.MONEY, LocalDataManager.OperationType.DEC);
            setMoney(money);
        }

        /// <summary>
        /// keys
        /// </summary>
        public override void decKeys(int value)
        {
            // Same steps as decMoney: subtract, log the amount removed, store the total.
            int keys = getKeys();
            keys -= value;
            LocalDataManager.logResource(value, LocalDataManager.ResourseType.KEYS, LocalDataManager.OperationType.DEC);
            setKeys(keys);
        }

        /// <summary>
        /// A zero amount returns before any read, log or write.
        /// </summary>
        public override void decGold(int value)
        {
            if (value == 0)
            {
                return;
            }
            int gold = getGold();
            gold -= value;
            LocalDataManager.logResource(value, LocalDataManager.ResourseType.GOLD, LocalDataManager.OperationType.DEC);
            setGold(gold);
        }

        /// <summary>
        /// Builds a filtered copy of the active actions. Entries with a time field become objects
        /// holding only that time, entries with a level-end field are copied whole, and entries
        /// with neither are left out. Actions whose level end is below the player's last level are
        /// removed, and the offer rules below can remove more. When anything was removed, the copy
        /// replaces the stored actions through setActiveActions.
        /// </summary>
        public override JsonData getActiveActionData()
        {
            JsonData activeActions = getActiveActions();
            // An empty array is turned into an object so it can be enumerated as a dictionary
            // below.
            if (activeActions.IsArray && activeActions.Count == 0)
            {
                activeActions.SetJsonType(JsonType.Object);
            }
            JsonData result = new JsonData();
            result.SetJsonType(JsonType.Object);
            if (activeActions != null)
            {
                bool is_something_cleaned = false;
                foreach (string p in ((IDictionary)activeActions).Keys)
                {
                    JsonData action = activeActions[p];
                    if (JsonDataAdapter.hasOwnProperty(action, FIELD_time))
                    {
                        JsonData timeAction = new JsonData();
                        timeAction.SetJsonType(JsonType.Object);
                        timeAction[FIELD_time] = (int)action[FIELD_time];
                        result[p] = timeAction;
                    }
                    if (JsonDataAdapter.hasOwnProperty(action, FIELD_ACTIVE_ACTIONS_level_end))
                    {
                        // This replaces the time-only copy made above, so an action with both
                        // fields keeps all of them. With a level end of 5, a last level of 6
                        // removes the action and a last level of 5 keeps it.
                        result[p] = action;
                        if (LocalServer.instance.progress.getLastLevel() > int.Parse(action[FIELD_ACTIVE_ACTIONS_level_end].ToString()))
                        {
                            is_something_cleaned = true;
                            unset(ref result, p);
                            // Only the local variable is reassigned; the loop keeps going over the
                            // key collection it took when it started.
                            this.unset(ref activeActions, p);
                        }
                    }
                }
				// для предложения 1008
				if( JsonDataAdapter.hasOwnProperty( result, "1008") )
				{
					// If offer 1008 has status 1 in offersXML, entries 1015 and 1016 are dropped
					// from the result; with any other status, entry 1008 itself is dropped.
					if( XmlDataAdapter.attrAsInt( LocalServer.instance.offersXML.getOffer( "1008" ), "status" ) == 1 )
					{
						if( JsonDataAdapter.hasOwnProperty( result, "1015" ) )
						{
							is_something_cleaned = true;
							unset( ref result, "1015" );
						}
						if( JsonDataAdapter.hasOwnProperty( result, "1016" ) )
						{
							is_something_cleaned = true;
							unset( ref result, "1016" );
						}
					} else if ( JsonDataAdapter.hasOwnProperty( result, "1008" ) )
					{
						unset( ref result, "1008" );
						is_something_cleaned = true;
					}
				}
                // The write stores the filtered result, so entries that had neither a time nor a
                // level end are dropped from storage as well.
                if (is_something_cleaned)
                {
                    this.setActiveActions(result);
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces jsonData with a new copy that lacks the key. For an object, every other key is
        /// copied; for an array, each element that has the key as its own property is left out. Any
        /// other value becomes an empty untyped JsonData. The original is never changed, which is
        /// why the caller passes it by ref.
        /// </summary>
        private void unset(ref JsonData jsonData, string key)
        {
            JsonData result = new JsonData();
            if (jsonData.IsArray)
            {
                result.SetJsonType(JsonType.Array);
                for (int i = 0; i < jsonData.Count; i++)
                {
                    if (!JsonDataAdapter.hasOwnProperty(jsonData[i], key))
                    {
                        result.Add(jsonData[i]);
                    }
                }
            }
            else if (jsonData.IsObject)
            {
                result.SetJsonType(JsonType.Object);
                foreach (string p in ((IDictionary)jsonData).Keys)
                {
                    if (p != key)
                    {
                        result[p] = jsonData[p];
                    }
                }
            }
            jsonData = result;
        }

        /// <summary>
        /// Extends from now if infinite energy has expired, otherwise from the current end: with
        /// now 1000, end 900 and count 300 the new end is 1300; with end 1200 it is 1500.
        /// </summary>
        public override void addInfinityEnegryTime(int count)
        {
            int unixTime = LocalServer.instance.unixTime;
            int infActionTime = getInfinityEnegryTime();
			if (unixTime > infActionTime)
			{
				setInfinityEnegryTime(unixTime + count);
			}
			else
			{
				setInfinityEnegryTime(infActionTime + count);
			}
        }

        /// <summary>
        /// Matches by substring, so an id "ab" is found in a checkpoint named "tab1".
        /// </summary>
        private bool isExists(string id)
        {
            bool is_exists = false;
            string[] list = LocalServer.instance.tutorialXml.GetTutorialCheckpoints();
            foreach (string p in list)
            {
                if (p.IndexOf(id) != -1)
                {
                    is_exists = true;
                    break;
                }
            }
            return is_exists;
        }

        /// <summary>
        /// Returns true only if updated is not empty and isExists finds every one of its keys; the
        /// JSON round trip turns it into a plain dictionary keyed by those keys.
        /// </summary>
        public bool checkTutor(JsonData updated)
        {
            if (updated == null || updated.Count == 0)
            {
                return false;
            }
            Dictionary<string, object> attrs = new Dictionary<string, object>();
            if (updated != null && updated.Count > 0)
            {
                attrs = Json.ToObject<Dictionary<string, object>>(Json.ToJson(updated));
            }

            foreach (KeyValuePair<string, object> it in attrs)
            {
                if (!this.isExists(it.Key))
                {
                    return false;
                }
            }
            return true;
        }

        /**
	     * field t
	     * @param updated
	     * 
	     */
        public override void updateTutorialNew(JsonData updated)
        {
            // Merges each key of updated into the stored tutorial. An int 0 or 1 overwrites the
            // entry, a key not yet present becomes a one-element array, and an existing array gets
            // the value appended. Starting from {} , {"x":5} gives {"x":[5]}, then {"x":7} gives
            // {"x":[5,7]}, and {"x":1} replaces it with 1. An existing entry that is not an array
            // is left unchanged unless the new value is 0 or 1.
            this.checkTutor(updated);
            JsonData tutorial = getTutorial();
            // An empty array is turned into an object so that keys can be assigned to it.
            if (tutorial.IsArray && tutorial.Count == 0)
            {
                tutorial.SetJsonType(JsonType.Object);
            }
            foreach (string p in ((IDictionary)updated).Keys)
            {
                JsonData item = updated[p];
                if (item.IsInt && ((int)item == 1 || (int)item == 0))
                {
                    tutorial[p] = item;
                }
                else if (!JsonDataAdapter.hasOwnProperty(tutorial, p))
                {
                    JsonData val = new JsonData();
                    val.SetJsonType(JsonType.Array);
                    val.Add(item);
                    tutorial[p] = new JsonData();
                    tutorial[p] = val;
                }
                else if (tutorial[p].IsArray)
                {
                    // Compares references, not content, so an equal but distinct value is still
                    // appended.
                    if ((object)tutorial[p] != (object)item)
                    {
                        tutorial[p].Add(item);
                    }
                    else
                    {
                        tutorial[p] = new JsonData();
                        tutorial[p] = item;
                    }
                }
            }
            this.setTutorial(tutorial);
        }
        /// <summary>
        /// Field names inside an active action; getActiveActionData checks the level-end value
        /// against the player's last level.
        /// </summary>
        public static string FIELD_ACTIVE_ACTIONS_level_end = "le";
        public static string FIELD_ACTIVE_ACTIONS_level_start = "ls";
    }
}
