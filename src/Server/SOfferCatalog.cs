/*
 * Builds the offers to send to the client from the offers XML, as a dictionary keyed by offer id
 * whose values are compact JsonData built by setOfferData. getAvailable walks the offer nodes in
 * XML order, dropping those with count_of_buy missing or 0, those whose status isn't 1, and timed
 * offers for which the user holds no active action. Offers without a subtype are added during the
 * walk; offers with a subtype compete for a single slot, chosen by date range or default_check,
 * that is filled after the walk. setOfferData maps offer attributes to short keys and flattens the
 * reward into numbered entries.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using utils;

namespace Server
{

    public static class SOfferCatalog {

        public const string RESPOND_FIELD_active_actions = "aa";
        public const string RESPOND_FIELD_common_data = "d";
        public const string RESPOND_FIELD_common_data_actions_list = "a";

        // Respond "of"
        public const string RESPOND_FIELD_common_offers = "of";
        public const string RESPOND_FIELD_bank_coefficient = "bk";
        public const string RESPOND_FIELD_shop_sales = "ss";
        public const string RESPOND_FIELD_bank_n_payment_action = "bp";
        public const string RESPOND_FIELD_bank_n_payment_winner_data = "bw";
        public const string RESPOND_FIELD_benefit_next_payment_action = "bn";

        public const string RESPOND_FIELD_device_first_login = "dl";

        /// <summary>
        /// Always returns a new dictionary, which is empty when no offer passes the filters.
        /// </summary>
        public static Dictionary<int, JsonData> getAvailable(JsonData userActiveActions)
        {
            List<XmlNode> offersList = LocalServer.instance.offersXML.getOffers();
            // Id of the one subtype offer to add after the loop, or -1 for none. An in-range offer
            // overwrites any earlier choice, while default_check only fills an empty slot: a
            // default_check offer followed by an in-range offer yields the in-range one.
            int needShowIndex = -1;
            Dictionary<int, JsonData> actoins = new Dictionary<int, JsonData>();

            foreach (XmlNode offer in offersList)
            {
                int countOfBuy = XmlDataAdapter.attrAsInt(offer, "count_of_buy", true);
                int offerId = XmlDataAdapter.attrAsInt(offer, "id", false);

                // An attrAsInt result of -1 is treated as a missing attribute here, so offers
                // without count_of_buy are skipped along with those set to 0.
                if (countOfBuy == -1 || countOfBuy == 0)
                    continue;

                var aaIDS = PlayerPrefs.GetString("USER_AA_IDS");
                if (countOfBuy > 0)
                {
                    string[] arrAA = aaIDS.Split(',');
                    int userBuyThisOffer = 0;
                    for (int i = 0; i < arrAA.Length; i++)
                    {
                        int aaid;
                        if (int.TryParse(arrAA[i], out aaid))
                        {
                            if (arrAA[i] == offerId.ToString())
                                userBuyThisOffer++;
                        }
                    }
                }

                // An offer is active only when its status attribute exists and equals 1.
                bool active = false;
                if (XmlDataAdapter.attrAsInt(offer, "status", true) != -1)
                {
                    active = XmlDataAdapter.attrAsInt(offer, "status", false) == 1;
                }

                if (offerId != 1004 || offerId != 1015 || offerId != 1016)
                {
                    // An offer with active_time or end is skipped when userActiveActions is
                    // non-null and either empty or lacking the offer id as a key, unless the id is
                    // 1015 or 1016; a null userActiveActions skips nothing here.
                    if ((XmlDataAdapter.attrAsInt(offer, "active_time", true) != -1
                            || XmlDataAdapter.attrAsInt(offer, "end", true) != -1)
                                && userActiveActions != null
                                && (userActiveActions.Count == 0
                                        || !JsonDataAdapter.hasOwnProperty(userActiveActions, offerId.ToString())))
                    {
                        if (!new List<int>() { 1015, 1016 }.Contains(offerId))
                            continue;
                    }
                }

                if (!active)
                    continue;

                int start = 0;
                int end = 0;
                bool defaultCheck = false;
                // Offers with a non-empty subtype are not added directly but may be chosen for the
                // single slot.
                if (XmlDataAdapter.attrAsString(offer, "subtype") != "")
                {
                    if (XmlDataAdapter.hasOwnProperty(offer, "start"))
                    {
                        // Dates in yyyy-MM-dd form become whole seconds since 1970-01-01 at
                        // midnight; a value in another format makes ParseExact throw
                        // FormatException, which is not caught here.
                        start = (int)(DateTime.ParseExact(XmlDataAdapter.attrAsString(offer, "start"), "yyyy-MM-dd", CultureInfo.InvariantCulture) - new DateTime(1970, 1, 1)).TotalSeconds;
                    }
                    if (XmlDataAdapter.hasOwnProperty(offer, "end"))
                    {
                        end = (int)(DateTime.ParseExact(XmlDataAdapter.attrAsString(offer, "end"), "yyyy-MM-dd", CultureInfo.InvariantCulture) - new DateTime(1970, 1, 1)).TotalSeconds;
                    }
                    if (XmlDataAdapter.hasOwnProperty(offer, "default_check"))
                    {
                        defaultCheck = XmlDataAdapter.attrAsInt(offer, "default_check", false) == 1;
                    }
                    long currdate = LocalServer.instance.unixTime;
                    long unixend = end;
                    // With no end attribute, end stays 0, so the range check fails for any
                    // positive current time. For example, start 100, end 200 and unixTime 150
                    // select the offer.
                    if (start <= currdate && currdate < unixend)
                    {
                        needShowIndex = offerId;
                    }
                    if (defaultCheck && needShowIndex == -1)
                    {
                        needShowIndex = offerId;
                    }
                }
                else
                {
                    // Offers without a subtype are written immediately under their own id.
                    setOfferData(offerId, offer, ref actoins);
                }
            }
            if (needShowIndex != -1)
            {
                // The chosen subtype offer is looked up again by id and added once, after every
                // node has been seen.
                XmlNode offer2 = LocalServer.instance.offersXML.getOffer(needShowIndex.ToString());
                setOfferData(needShowIndex, offer2, ref actoins);
            }


            int competitorOfferID = 1008;
            JsonData actionData;
            if (!actoins.TryGetValue(1015, out actionData)
                && !actoins.TryGetValue(1016, out actionData)
                && !actoins.TryGetValue(competitorOfferID, out actionData))
            {
                if (actoins.TryGetValue(1015, out actionData))
                    actoins.Remove(1015);
                if (actoins.TryGetValue(1016, out actionData))
                    actoins.Remove(1016);
                if (actoins.TryGetValue(1008, out actionData))
                {
                    XmlNode competitorOffer = LocalServer.instance.offersXML.getOffer(competitorOfferID.ToString());
                    setOfferData(competitorOfferID, competitorOffer, ref actoins);
                }
            }

            return actoins;
        }
        
        /// <summary>
        /// Writes or replaces actoins[id]. Attributes are read with a false flag except the
        /// optional "ls", which is set only when level_id_start exists; "r" is set only when the
        /// offer has a reward child.
        /// </summary>
        public static void setOfferData(int id, XmlNode offer, ref Dictionary<int, JsonData> actoins)
        {
            // Only the first reward child is used; any further reward children are ignored.
            XmlNode reward = XmlDataAdapter.getChildrenOfType(offer, "reward").Count > 0
            ? XmlDataAdapter.getChildrenOfType(offer, "reward")[0] : null;

            actoins[id] = new JsonData();
            actoins[id]["i"] = XmlDataAdapter.attrAsInt(offer, "id", false);
            actoins[id]["pt"] = XmlDataAdapter.attrAsInt(offer, "price_type", false);
            if (XmlDataAdapter.hasOwnProperty(offer, "level_id_start"))
            {
                actoins[id]["ls"] = XmlDataAdapter.attrAsInt(offer, "level_id_start", false);
            }
            actoins[id]["t"] = XmlDataAdapter.attrAsInt(offer, "title", false);
            actoins[id]["p"] = XmlDataAdapter.attrAsInt(offer, "price", false);
            actoins[id]["d"] = XmlDataAdapter.attrAsInt(offer, "discount", false);
            actoins[id]["at"] = XmlDataAdapter.attrAsInt(offer, "active_time", false);
            actoins[id]["op"] = XmlDataAdapter.attrAsInt(offer, "old_price", false);
            actoins[id]["wa"] = XmlDataAdapter.attrAsInt(offer, "window_time_active", false);

            if (reward != null)
            {
                JsonData items = new JsonData();
                items.SetJsonType(JsonType.Object);
                // Entries are numbered from "1" in a fixed order: energy, gold, money,
                // energy_no_limit, then each child node. For example, gold 5 plus one child with
                // id 7 and value 2 gives {"1":{"gold":5},"2":{"7":2}}.
                int count = 0;

                if (XmlDataAdapter.attrAsInt(reward, "energy", true) != -1)
                {
                    JsonData item_e = new JsonData();
                    item_e.SetJsonType(JsonType.Object);

                    // Energy is sent under the key "30999" rather than under a name.
                    item_e["30999"] = XmlDataAdapter.attrAsInt(reward, "energy", false);
                    items[(++count).ToString()] = item_e;
                }

                if (XmlDataAdapter.attrAsInt(reward, "gold", true) != -1)
                {
                    JsonData item_g = new JsonData();
                    item_g.SetJsonType(JsonType.Object);

                    item_g["gold"] = XmlDataAdapter.attrAsInt(reward, "gold", false);
                    items[(++count).ToString()] = item_g;
                }

                if (XmlDataAdapter.attrAsInt(reward, "money", true) != -1)
                {
                    JsonData item_m = new JsonData();
                    item_m.SetJsonType(JsonType.Object);

                    item_m["money"] = XmlDataAdapter.attrAsInt(reward, "money", false);
                    items[(++count).ToString()] = item_m;
                }
                if (XmlDataAdapter.attrAsInt(reward, "energy_no_limit", true) != -1)
                {
                    JsonData item_nt = new JsonData();
                    item_nt.SetJsonType(JsonType.Object);

                    item_nt["nt"] = XmlDataAdapter.attrAsInt(reward, "energy_no_limit", false);
                    items[(++count).ToString()] = item_nt;
                }
                
                // Every child node takes a number, even one whose id doesn't parse as an integer;
                // that entry is an empty object.
                foreach (XmlNode node in reward)
                {
                    JsonData tempNode = new JsonData();
                    tempNode.SetJsonType(JsonType.Object);
                    int temp;
                    if(int.TryParse(XmlDataAdapter.attrAsString(node, "id"), out temp))
                    {
                        tempNode[XmlDataAdapter.attrAsString(node, "id")] = XmlDataAdapter.attrAsInt(node, "value", false);
                    }
                    items[(++count).ToString()] = tempNode;
                }

                actoins[id]["r"] = items;
            }
        }
    }
}
