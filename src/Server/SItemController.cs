/*
 * Handles item requests against the local server's state. Each action changes the player's data,
 * then passes a fixed OK JSON response and the original request to the completion callback. Buying
 * charges the booster's price and adds items through SItem. Using an item decrements it through
 * SItem, and opening records an id in a stored list of opened items.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Engine.Net;
using LitJson;
using utils;

namespace Server
{
    /// <summary>
    /// Items requests of the local server: /i/b buys a booster, /i/u uses one, /i/o records an opened item.
    /// </summary>
    public class SItemController : IHaveResponse
    {
        /// <summary>
        /// Key under which the list of opened item ids is read from and written back to
        /// LocalDataManager.
        /// </summary>
        private const string KEY_OPENED_ITEMS = "oi";

        private readonly Action<object, URLRequest> _onComplete;
        private readonly URLRequest _request;

        public SItemController(URLRequest request, Action<object, URLRequest> callback)
        {
            _onComplete = callback;
            _request = request;
        }

        /// <summary>
        /// Takes the booster's price (money if it has one, else gold) and adds its pack; uses one at once if asked.
        /// </summary>
        public void buyItemAction(string itemId, int useItem)
        {
            // int.Parse throws on a non-numeric id before anything is charged; the same string is
            // later the key in the item store.
            XmlNode itemXml = LocalServer.instance.gameXML.getBoosterItem(int.Parse(itemId));
            int money = XmlDataAdapter.attrAsInt(itemXml, "money");
            if (money > 0)
            {
                LocalServer.instance.user.decMoney(money);
            }
            else
            {
                LocalServer.instance.user.decGold(XmlDataAdapter.attrAsInt(itemXml, "gold"));
            }
            // The pack attribute wins; without it the count attribute is used, with at least 1, so
            // pack=0 and count=0 give 1 item.
            int count = XmlDataAdapter.attrAsInt(itemXml, "pack");
            if (count == 0)
            {
                count = Math.Max(1, XmlDataAdapter.attrAsInt(itemXml, "count"));
            }

            SItem items = new SItem();
            // With useItem == 1 one item counts as used at once, so a pack of 5 adds 4. No save is
            // asked for here because the items and the user are saved right after.
            items.addItem(itemId, useItem == 1 ? count - 1 : count, false);
            items.save();
            LocalServer.instance.user.save();
            _onComplete(createResponse(), _request);
        }

        public void useItemAction(int itemId)
        {
            new SItem().useItem(itemId);
            _onComplete(createResponse(), _request);
        }

        public void openAction(string id)
        {
            JsonData opened = LocalDataManager.getDataByKey("", KEY_OPENED_ITEMS) as JsonData;
            if (opened == null || !opened.IsArray)
            {
                opened = new JsonData();
                opened.SetJsonType(JsonType.Array);
            }
            // The id is added only if it is absent, so opening the same item twice keeps one
            // entry; the list is written back either way.
            if (Array.IndexOf(JsonDataAdapter.toStringArray(opened), id) == -1)
            {
                opened.Add(id);
            }
            LocalDataManager.asyncDataUpdate("", KEY_OPENED_ITEMS, new Dictionary<string, object> { { KEY_OPENED_ITEMS, opened } });
            _onComplete(createResponse(), _request);
        }

        public string createResponse()
        {
            WrapperResponse response = new WrapperResponse();
            response.response = new OkResponce();
            return externalLib.Json.ToJson(response, false, false);
        }
    }
}
