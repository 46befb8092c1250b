/*
 * Applies offers to the user's state from the offers XML, either by activating them as active
 * actions or by granting a bought offer's rewards and charging its price. activateActionByLevel
 * and addActiveAction both go through activateOffer, which reads the user's active actions, edits
 * them and writes them back with setActiveActions. addItems credits energy, gold and listed items
 * for every reward child, saves items once, and then deducts the price according to price_type.
 * None of these methods saves the user; callers do that afterwards.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using utils;

namespace Server
{
    public class SOfferLocation {

        public const string PRICE_TYPE_HARD_CURRENCY = "hard";
        public const string PRICE_TYPE_GOLD = "gold";
        public const string PRICE_TYPE_MONEY = "money";

        /// <summary>
        /// Activates every offer whose level_id_start equals level_id, not just the first, and
        /// returns true if at least one matched.
        /// </summary>
        public bool activateActionByLevel(int level_id){
            List<XmlNode> offersList = LocalServer.instance.offersXML.getOffers();

            bool findActive = false;
            foreach (XmlNode offer in offersList){
                int startLevelId = XmlDataAdapter.attrAsInt(offer, "level_id_start", true);
                if (startLevelId != -1 && level_id == startLevelId){
                    activateOffer(XmlDataAdapter.attrAsInt(offer, "id", false).ToString(), offer);
                    findActive = true;
                }
            }
            return findActive;
        }

        /// <summary>
        /// Runs two independent parts: a timed entry when active_time exists, and a level-bounded
        /// entry when both level_id_start and level_id_end exist. An offer with all three runs both
        /// parts.
        /// </summary>
        public void activateOffer(string id, XmlNode offer_data){
            JsonData active_actions = new JsonData();
            if (XmlDataAdapter.hasOwnProperty(offer_data, "active_time")){
                // The expiry is the current unix time plus active_time seconds; for example,
                // unixTime 1000 and active_time 3600 store time 4600.
                int time = XmlDataAdapter.attrAsInt(offer_data, "active_time", false);

		        active_actions = LocalServer.instance.user.getActiveActions();
                // An empty array is turned into an object so it can be indexed by offer id.
                if (active_actions.IsArray && active_actions.Count == 0)
                    active_actions.SetJsonType(JsonType.Object);

		        JsonData tempActions = new JsonData();
                tempActions.SetJsonType(JsonType.Object);

                tempActions[id] = new JsonData();
                tempActions[id]["time"] = (LocalServer.instance.unixTime + time);

		        // Either path stores the new entry under id, replacing any earlier entry with that
		        // key.
		        bool addToArray = true;

                foreach(string key in ((System.Collections.IDictionary)active_actions).Keys){
                    if(key == id) {
                        active_actions[key] = tempActions[id];
                        addToArray = false;
                        break;
                    }
                }
                if(addToArray){
                    active_actions[id] = tempActions[id];
                }
                LocalServer.instance.user.setActiveActions(active_actions);
            }
            if (XmlDataAdapter.hasOwnProperty(offer_data, "level_id_start") 
                    && XmlDataAdapter.hasOwnProperty(offer_data, "level_id_end")){
                // The entry for id is rebuilt rather than merged. If getActiveActions returns what
                // the timed part just stored, that time value is replaced by the level bounds.
                active_actions = LocalServer.instance.user.getActiveActions();
                active_actions.SetJsonType(JsonType.Object);

                string level_id_end = XmlDataAdapter.attrAsString(offer_data, "level_id_end");
                string level_id_start = XmlDataAdapter.attrAsString(offer_data, "level_id_start");

                active_actions[id] = new JsonData();
                // Level bounds are stored as the raw attribute strings, not as numbers.
                active_actions[id][SUser.FIELD_ACTIVE_ACTIONS_level_end] = level_id_end;
                active_actions[id][SUser.FIELD_ACTIVE_ACTIONS_level_start] = level_id_start;

                LocalServer.instance.user.setActiveActions(active_actions);
            }
        }

        /// <summary>
        /// An unknown id activates nothing, but the current active action data is still returned.
        /// </summary>
        public JsonData addActiveAction(int id){
            XmlNode offerData = LocalServer.instance.offersXML.getOffer(id.ToString());
            if(offerData != null) {
                activateOffer(id.ToString(), offerData);
            }
            return LocalServer.instance.user.getActiveActionData();
        }


        public void addItems(int id){
            XmlNode offer = LocalServer.instance.offersXML.getOffer(id.ToString());

            List<XmlNode> rewards = XmlDataAdapter.getChildrenOfType(offer, "reward");
            SItem item = new SItem();
            bool wasItems = false;
            // Each reward child adds its energy to the current energy and its gold through
            // addGold; a -1 result from attrAsInt counts as absent.
            foreach (XmlNode reward in rewards)
            {
                int energy = XmlDataAdapter.attrAsInt(reward, "energy", true);
                if (energy != -1)
                {
                    LocalServer.instance.user.setEnergy(LocalServer.instance.user.getEnergy() + energy);
                }

                int gold = XmlDataAdapter.attrAsInt(reward, PRICE_TYPE_GOLD, true);
                if (gold != -1)
                {
                    LocalServer.instance.user.addGold(gold);
                }
                    
                int money = XmlDataAdapter.attrAsInt(reward, PRICE_TYPE_MONEY, true);
                if (reward.ChildNodes.Count > 0)
                {
                    // reward["items"] takes the first child element named items, and each of its
                    // item children supplies an id and a value.
                    List<XmlNode> items = XmlDataAdapter.getChildrenOfType(reward["items"], "item");
                    foreach (XmlNode itemNode in items)
                    {
                        string idItem = XmlDataAdapter.attrAsString(itemNode, "id");
                        int valueItem = XmlDataAdapter.attrAsInt(itemNode, "value", false);
                        item.addItem(idItem, valueItem, false);
                        wasItems = true;
                    }
                }
            }

            // Items are added with a false flag and saved once after all rewards, only when at
            // least one item was added.
            if (wasItems)
            {
                item.save();
            }

            // The price is deducted only for the "money" and "gold" price types; any other
            // price_type, such as "hard", deducts nothing here.
            if (XmlDataAdapter.attrAsString(offer, "price_type") == PRICE_TYPE_MONEY)
            {
                LocalServer.instance.user.decMoney(XmlDataAdapter.attrAsInt(offer, "price", false));
            }

            if (XmlDataAdapter.attrAsString(offer, "price_type") == PRICE_TYPE_GOLD)
            {
                LocalServer.instance.user.decGold(XmlDataAdapter.attrAsInt(offer, "price", false));
            }
        }
    }
}
