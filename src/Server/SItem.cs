/*
 * Keeps the player's item counts in one JSON object cached in the local server's properties under
 * "i". On first access that object is seeded from the server's stored items, or is an empty
 * object. Every read and write goes through getItems, so updateItemQty changes that shared object
 * in place. save then hands the whole object to LocalDataManager. addItem and useItem change a
 * count relative to its current value, while useItems does several decrements without calling
 * save.
 */
using System.Collections.Generic;
using LitJson;
using utils;

namespace Server
{
    /// <summary>
    /// The player's items on the local server: {"&lt;item id&gt;": {"c": count}}.
    /// </summary>
    public class SItem : ISItem
    {
        protected const string KEY_ITEMS = "i";
        protected const string FIELD_COUNT = "c";

        public JsonData getItems()
        {
            object items;
            // A missing key and a null value both lead to seeding. A stored value that is not an
            // object is replaced by an empty object, so that indexing by id works.
            if (!LocalServer.instance.properties.TryGetValue(KEY_ITEMS, out items) || items == null)
            {
                JsonData stored = LocalServer.instance.items;
                if (stored == null || !stored.IsObject)
                {
                    stored = new JsonData();
                    stored.SetJsonType(JsonType.Object);
                }
                LocalServer.instance.properties[KEY_ITEMS] = stored;
            }
            return (JsonData)LocalServer.instance.properties[KEY_ITEMS];
        }

        public void addItem(string id, int count, bool save)
        {
            // The change is relative and getCount gives 0 for an unknown id, so adding 3 to a new
            // id stores 3.
            updateItemQty(id, getCount(id) + count);
            if (save)
            {
                this.save();
            }
        }

        public void updateItemQty(string id, int count)
        {
            JsonData items = getItems();
            // A new id first gets an empty object, so the count field can be set on it.
            if (!items.hasOwnProperty(id))
            {
                items[id] = new JsonData();
                items[id].SetJsonType(JsonType.Object);
            }
            items[id][FIELD_COUNT] = count;
        }

        public void useItem(int id)
        {
            string key = id.ToString();
            // The count is lowered only while it is above 0, so it never goes below 0 here; save
            // runs either way.
            if (getCount(key) > 0)
            {
                updateItemQty(key, getCount(key) - 1);
            }
            save();
        }

        public void useItems(string idsList)
        {
            if (string.IsNullOrEmpty(idsList))
            {
                return;
            }
            // Each comma-separated id is decremented once, so a repeated id, as in "5,5", is
            // decremented twice.
            foreach (string id in idsList.Split(','))
            {
                if (getCount(id) > 0)
                {
                    updateItemQty(id, getCount(id) - 1);
                }
            }
        }

        private int getCount(string id)
        {
            JsonData items = getItems();
            // A missing id or a missing count field reads as 0.
            return items.hasOwnProperty(id) && items[id].hasOwnProperty(FIELD_COUNT) ? JsonDataAdapter.toInt(items[id][FIELD_COUNT]) : 0;
        }

        public void save()
        {
            Dictionary<string, object> pairs = new Dictionary<string, object>();
            pairs.Add(KEY_ITEMS, getItems());
            LocalDataManager.asyncDataUpdate("", KEY_ITEMS, pairs);
        }
    }
}
