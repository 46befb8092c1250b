/*
 * Turns one recorded user-resource change into a readable log line. The text is built in two
 * independent passes: the operation type first adds a verb or a full event description, then the
 * resource type appends a labeled value, so ADD with GOLD and data 50 yields "add gold : 50".
 * Either pass adds nothing for enum values it does not list. Event operations read their values
 * from a string-keyed dictionary, so data must have the shape each case expects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

namespace LogSupport
{
    public class UserResourcesParser
    {
        /// <summary>
        /// data is read per case: a plain value for scalar resources, a Dictionary&lt;string,
        /// object&gt; for level, item, post, offer and balance events, and an IDictionary or
        /// JsonData for item lists. With as-casts, a mismatched or null data in a dictionary case
        /// fails on the key lookup.
        /// </summary>
        public string parse(System.Object data, LocalDataManager.ResourseType rType, LocalDataManager.OperationType oType)
        {
            var builder = new StringBuilder();
            switch (oType)
            {
                case LocalDataManager.OperationType.ADD:
                    {
                        builder.Append("add ");
                    }
                    break;
                case LocalDataManager.OperationType.DEC:
                    {
                        builder.Append("dec ");
                    }
                    break;
                case LocalDataManager.OperationType.SET:
                    {
                        builder.Append("set ");
                    }
                    break;
                case LocalDataManager.OperationType.GET:
                    {
                        builder.Append("get ");
                    }
                    break;
                case LocalDataManager.OperationType.USE:
                    {
                        builder.Append("use ");
                    }
                    break;
                // Unlike the other verbs this writes a whole sentence with no trailing space, so
                // any resource text from the second pass is glued directly after it.
                case LocalDataManager.OperationType.AUTORIZE:
                    {
                        builder.Append("Autorization start...");
                    }
                    break;
                case LocalDataManager.OperationType.LEVEL_START:
                    {
                        // Key "l" is the level id and "i" the items text; the items clause is
                        // appended only when the "i" entry passes the != "" check. Example: l =
                        // 12, i = "3,5" gives "Level start id = 12, items = 3,5".
                        var levelParameters = data as Dictionary<string, object>;
                        var items = levelParameters["i"] != ""
                            ? ", items = " + levelParameters["i"]
                            : "";
                        builder.Append("Level start id = " + levelParameters["l"] + items);
                    }
                    break;
                case LocalDataManager.OperationType.LEVEL_END:
                    {
                        // Status "s" is unboxed to int: 1 reads "complete", any other value
                        // "lose". Example: l = 7, g = 120, s = 1, h = 3 gives "Level end id = 7,
                        // earned gold = 120, status = complete, hearts count = 3".
                        var levelParameters = data as Dictionary<string, object>;
                        builder.Append("Level end id = " + levelParameters["l"] 
                                                  + ", earned gold = " + levelParameters["g"]
                                                  + ", status = " + ((int)(levelParameters["s"]) == 1
                                                         ? "complete"
                                                         : "lose") 
                                                  + ", hearts count = " + levelParameters["h"]);
                    }
                    break;
                case LocalDataManager.OperationType.ITEMS_BUY:
                    {
                        var res = data as Dictionary<string, object>;
                        builder.Append("Item buy id = " + res["i"]);
                    }
                    break;
                case LocalDataManager.OperationType.ITEMS_USE:
                {
                    var res = data as Dictionary<string, object>;
                    builder.Append("Item use id = " + res["i"]);
                }
                    break;
                case LocalDataManager.OperationType.POST_OPEN:
                {
                    var res = data as Dictionary<string, object>;
                    builder.Append("Post open, id = " + res["i"]);
                }
                    break;
                case LocalDataManager.OperationType.BUY_SECOND_OFFER:
                {
                    var res = data as Dictionary<string, object>;
                    builder.Append("Buy offer, id = " + res["i"]);
                }
                    break;
                case LocalDataManager.OperationType.CURRENCY_BALANCE:
                {
                    // Keys m, g, k, e and et are written as money, gold, keys, energy and
                    // energy_time, in that order.
                    var res = data as Dictionary<string, object>;
                    builder.Append("User's currency  balance, money = " + res["m"] 
                                                                    + ", gold = " + res["g"]
                                                                    + ", keys = " + res["k"]
                                                                    + ", energy = " + res["e"]
                                                                    + ", energy_time = " + res["et"]);
                }
                    break;
            }
            // This pass runs whatever the first pass did, so an operation event paired with a
            // resource type gets both texts concatenated.
            switch (rType)
            {
                case LocalDataManager.ResourseType.MONEY:
                    {
                        // String concatenation turns a null data into an empty value, so only the
                        // label is printed.
                        builder.Append("money : " + data);
                    }
                    break;
                case LocalDataManager.ResourseType.GOLD:
                    {
                        builder.Append("gold : " + data);
                    }
                    break;
                case LocalDataManager.ResourseType.KEYS:
                    {
                        builder.Append("keys : " + data);
                    }
                    break;
                case LocalDataManager.ResourseType.ENERGY:
                    {
                        builder.Append("energy : " + data);
                    }
                    break;
                case LocalDataManager.ResourseType.ENERGY_MAX:
                    {
                        builder.Append("max energy : " + data);
                    }
                    break;
                case LocalDataManager.ResourseType.ENERGY_TIME:
                    {
                        builder.Append("energy time : " + data);
                    }
                    break;
                case LocalDataManager.ResourseType.INFINITY_ENERGY_TIME:
                    {
                        builder.Append("infinity energy time : " + data);
                    }
                    break;
                case LocalDataManager.ResourseType.ITEMS:
                    {
                        // The list format depends on the operation type again; operation types not
                        // handled below leave only the "items :" header.
                        builder.Append("items :\n");
                        switch (oType)
                        {
                            case LocalDataManager.OperationType.ADD:
                                {
                                    // ADD expects a non-generic dictionary of item id to count.
                                    // Entries follow in enumeration order with no separator, e.g.
                                    // {4:2, 9:1} gives "item id = 4 count = 2item id = 9 count =
                                    // 1".
                                    var list = (System.Collections.IDictionary)data;
                                    foreach (object key in list.Keys)
                                    {
                                        builder.Append("item id = " + key + " count = " + list[key]);
                                    }
                                }
                                break;
                            case LocalDataManager.OperationType.SET:
                            case LocalDataManager.OperationType.GET:
                                {
                                    // SET and GET take the stored JsonData; null data skips the
                                    // list and entries without a "c" field are left out. Each kept
                                    // entry becomes one line, e.g. key "4" with c = 2 gives " id =
                                    // 4 count = 2".
                                    if (data != null)
                                    {
                                        var list = (JsonData) data;
                                        foreach (string key in list.Keys)
                                        {
                                            var item = list[key];
                                            if (utils.JsonDataAdapter.hasOwnProperty(item, "c"))
                                            {
                                                builder.Append(" id = " + key + " count = " + item["c"] + "\n");
                                            }
                                        }
                                    }
                                }
                                break;
                            case LocalDataManager.OperationType.USE:
                                {
                                    // USE carries a single item id rather than a collection.
                                    builder.Append("item id = " + data);
                                }
                                break;
                        }
                    }
                    break;
            }
            return builder.ToString();
        }
    }
}
