/*
 * Merges locally held progress into a server-style response. modify parses the response text,
 * takes its "response" object and walks each top-level key of the progress data, overwriting or
 * reshaping the matching response fields by key-specific rules, then serializes the whole parsed
 * document again. The edits go into the node read out of that parsed document, so the returned
 * text carries them. In zero-pack mode checkEndedOffers first drops "bp" and "l" from the response
 * when progress lacks them, and the loop later adds them when progress has them, so both end up
 * matching progress. "vq" entries are merged field by field through updateVQ or updateVQCopy
 * rather than replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using externalLib;
using UnityEngine;
using LitJson;
using utils;

namespace Server
{
    /// <summary>
    /// Stateless: every method is static and works only on the JsonData passed to it.
    /// </summary>
    public static class AIModifyHelper
    {
        /// <summary>
        /// progressData must be an object keyed by block name, and aiBody must parse to an object
        /// with a "response" member. A progress key that has no rule and no matching response field
        /// is logged and skipped. zeroPack switches blocks other than "u" and "p" to a looser rule
        /// set that also adds "bp" and "l" when the response lacks them.
        /// </summary>
        public static string modify(JsonData progressData, string aiBody, bool zeroPack = false)
        {
            JsonData aiResponseData = Json.ToObject(aiBody);
            JsonData aiData = aiResponseData["response"];
            Debug.Log("\n---------------------AI MODIFICATION START----------------------");
            // Progress keys drive the loop, so keys found only in the response are never touched.
            ICollection blockKeys = ((IDictionary)progressData).Keys;

            // Must run before the loop: it removes stale "bp" and "l", and the loop's copy step
            // then restores them only where progress has them.
            if (zeroPack)
            {
                checkEndedOffers(progressData, aiData);
            }
            foreach (string onBlockKey in blockKeys)
            {
                JsonData keyData = progressData[onBlockKey];
                // "u" and "p" are merged one sub-key at a time rather than replaced whole, so
                // response sub-keys that progress lacks survive.
                if (onBlockKey == "u" || onBlockKey == "p")
                {
                    foreach (string subKey in ((IDictionary)keyData).Keys)
                    {
                        if (JsonDataAdapter.hasOwnProperty(aiData, onBlockKey) &&
                            JsonDataAdapter.hasOwnProperty(aiData[onBlockKey], subKey))
                        {
                            if (subKey == "dl")
                            {
                                // The daily entry is rewritten only when progress has "e" and the
                                // response entry already has "s".
                                if (JsonDataAdapter.hasOwnProperty(progressData[onBlockKey][subKey], "e"))
                                {
                                    // Example: a progress "e" of "1" gives s = true and q = 1, and
                                    // "0" gives s = false and q = 0; the value must parse as an
                                    // integer.
                                    int isDailyRewardAvalible = int.Parse(progressData[onBlockKey][subKey]["e"].ToString());
                                    if (JsonDataAdapter.hasOwnProperty(aiData[onBlockKey][subKey], "s"))
                                    {
                                        aiData[onBlockKey][subKey]["s"] = isDailyRewardAvalible == 1;
                                        aiData[onBlockKey][subKey]["q"] = isDailyRewardAvalible;
                                    }
                                }
                            }
                            else if (subKey == "ap")
                            {
                                // "ap" is written at the top level of the response, not inside the
                                // "u" or "p" block.
                                aiData[subKey] = progressData[onBlockKey][subKey];
                            }
                            else if (subKey == "vq")
                            {
                                // Merges into the nested block entry and keeps response fields
                                // that progress does not supply.
                                updateVQ(progressData, aiData, onBlockKey, subKey);
                            }
                            else
                            {
                                aiData[onBlockKey][subKey] = progressData[onBlockKey][subKey];
                            }
                        }
                        else if (subKey == "vq")
                        {
                            // When the response block has no "vq", the merge targets a top-level
                            // "vq" of the response instead.
                            updateVQCopy(progressData, aiData, onBlockKey, subKey);
                        }
                        else
                        {
                            Debug.LogFormat("\t[ AIModifyHelper field {0} doesn't contains {1}", onBlockKey, subKey);
                        }
                    }
                }
                else if (zeroPack)
                {
                    if (JsonDataAdapter.hasOwnProperty(aiData, onBlockKey))
                    {
                        if (onBlockKey == "aa")
                        {
                            // An empty "aa" in progress leaves the response's "aa" as it is, so a
                            // progress "aa" of [] does not wipe a filled response value.
                            if (keyData.Count > 0)
                            {
                                aiData[onBlockKey] = keyData;
                            }
                        }
                        else
                        {
                            aiData[onBlockKey] = keyData;
                        }
                    }
                    else if (onBlockKey == "bp" || onBlockKey == "l")
                    {
                        // Added even when the response lacks the key; checkEndedOffers handles the
                        // case where progress lacks it.
                        aiData[onBlockKey] = keyData;
                    }
                    else
                    {
                        Debug.LogFormat("\t[ AIModifyHelper ZeroPack field {0} NOT modified", onBlockKey);
                    }
                }
                else
                {
                    if (JsonDataAdapter.hasOwnProperty(aiData, onBlockKey))
                    {
                        // Progress stores "t" wrapped as {"t": value}, and only the inner value is
                        // used.
                        if (onBlockKey == "t")
                        {
                            // An empty-string or empty-object inner value becomes an empty JSON
                            // object. Example: progress {"t":""} gives response "t" = {}.
                            if ((progressData[onBlockKey][onBlockKey].IsString && ((string)progressData[onBlockKey][onBlockKey]) == "") || (progressData[onBlockKey][onBlockKey].IsObject && progressData[onBlockKey][onBlockKey].Count == 0))
                            {
                                JsonData emptyTData = new JsonData();
                                emptyTData.SetJsonType(JsonType.Object);
                                aiData[onBlockKey] = emptyTData;
                            }
                            else
                            {
                                aiData[onBlockKey] = progressData[onBlockKey][onBlockKey];
                            }
                        }
                        else if (onBlockKey == "g")
                        {
                            // "g" is unwrapped the same way, but with no empty check.
                            aiData[onBlockKey] = progressData[onBlockKey][onBlockKey];
                        }
                        else if (onBlockKey == "ur" || onBlockKey == "pr")
                        {
                            // An empty "ur" or "pr" block leaves the response value unchanged;
                            // otherwise the block's "u" member is used.
                            if (progressData[onBlockKey].Count > 0)
                                aiData[onBlockKey] = progressData[onBlockKey]["u"];
                        }
                        else if (onBlockKey == "i")
                        {
                            // Progress "i" has the shape {"i": ..., "e": ...}. Its "i" goes to the
                            // response's "i", and its "e", when present, goes to a separate
                            // top-level "oi".
                            aiData[onBlockKey] = progressData[onBlockKey]["i"];
                            if (JsonDataAdapter.hasOwnProperty(progressData[onBlockKey], "e"))
                            {
                                aiData["oi"] = progressData[onBlockKey]["e"];
                            }
                        }
                        else
                        {
                            aiData[onBlockKey] = progressData[onBlockKey];
                        }
                    }
                    else
                    {
                        Debug.LogFormat("\t[ AIModifyHelper field {0} NOT modified", onBlockKey);
                    }
                }
            }
            Debug.Log("---------------------AI MODIFICATION END----------------------\n\n");
            // The outer document is serialized, so the "response" wrapper and any other top-level
            // members of aiBody are kept.
            return Json.ToJson(aiResponseData);
        }

        /// <summary>
        /// Zero-pack helper: removes "bp" and "l" from the response object when progress has no
        /// such key; keys that progress does have are left for modify's loop to copy.
        /// </summary>
        private static void checkEndedOffers(JsonData progressData, JsonData aiResponseData)
        {
            if (!JsonDataAdapter.hasOwnProperty(progressData, "bp") &&
                JsonDataAdapter.hasOwnProperty(aiResponseData, "bp"))
            {
                JsonDataAdapter.removeProperty(aiResponseData, "bp");
            }
            if (!JsonDataAdapter.hasOwnProperty(progressData, "l") &&
                JsonDataAdapter.hasOwnProperty(aiResponseData, "l"))
            {
                JsonDataAdapter.removeProperty(aiResponseData, "l");
            }
        }

        /// <summary>
        /// Merges progress[key]["vq"] into the top-level "vq" of responseData, and is used when the
        /// response block has no "vq". It does nothing when progress's "vq" is an array. Scalars g,
        /// w, st and s are copied when present, while "i" and "l" feed sub-objects holding "h" and
        /// "m" values.
        /// </summary>
        private static void updateVQCopy(JsonData progressJsonData, JsonData responseData, string key, string innerKey)
        {
            if (!progressJsonData[key][innerKey].IsArray)
            {
                // A missing "vq" or an empty-array "vq" is replaced by an empty object so named
                // fields can be set on it.
                if (!JsonDataAdapter.hasOwnProperty(responseData, innerKey) ||
                    (responseData[innerKey].IsArray && responseData[innerKey].Count == 0))
                {
                    responseData[innerKey] = new JsonData();
                    responseData[innerKey].SetJsonType(JsonType.Object);
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "g"))
                {
                    responseData[innerKey]["g"] = progressJsonData[key][innerKey]["g"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "w"))
                {
                    responseData[innerKey]["w"] = progressJsonData[key][innerKey]["w"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "st"))
                {
                    responseData[innerKey]["st"] = progressJsonData[key][innerKey]["st"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "s"))
                {
                    responseData[innerKey]["s"] = progressJsonData[key][innerKey]["s"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "i"))
                {
                    // An existing "i" is updated only when it already has "h"; an "i" without "h"
                    // is left unchanged here, whereas updateVQ rebuilds it.
                    if (JsonDataAdapter.hasOwnProperty(responseData[innerKey], "i"))
                    {
                        if (JsonDataAdapter.hasOwnProperty(responseData[innerKey]["i"], "h"))
                        {
                            responseData[innerKey]["i"]["h"] = progressJsonData[key][innerKey]["i"];
                        }
                    }
                    else
                    {
                        // A new "i" gets "m" from MAX_NEED_FRIENDS and "h" set to the progress "i"
                        // value.
                        responseData[innerKey]["i"] = new JsonData();
                        if (!JsonDataAdapter.hasOwnProperty(responseData[innerKey]["i"], "m"))
                        {
                            responseData[innerKey]["i"]["m"] = SViralQuestLocation.MAX_NEED_FRIENDS;
                        }

                        responseData[innerKey]["i"]["h"] = progressJsonData[key][innerKey]["i"];
                    }
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "l"))
                {
                    if (JsonDataAdapter.hasOwnProperty(responseData[innerKey], "l"))
                    {
                        if (JsonDataAdapter.hasOwnProperty(responseData[innerKey]["l"], "h"))
                        {
                            // "h" becomes the number of entries in the progress "l", so three
                            // entries give h = 3.
                            JsonData[] ordersArray = JsonDataAdapter.toArray(progressJsonData[key][innerKey]["l"]);
                            responseData[innerKey]["l"]["h"] = ordersArray.Length;
                        }
                    }
                    else
                    {
                        // A newly created "l" starts at h = 0, with "m" from MAX_NEED_LEVELS,
                        // rather than taking the progress count.
                        responseData[innerKey]["l"] = new JsonData();
                        if (!JsonDataAdapter.hasOwnProperty(responseData[innerKey]["l"], "m"))
                        {
                            responseData[innerKey]["l"]["m"] = SViralQuestLocation.MAX_NEED_LEVELS;
                        }

                        responseData[innerKey]["l"]["h"] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Same merge as updateVQCopy, but it writes into the nested responseData[key]["vq"], which
        /// the caller has already checked exists. It does nothing when progress's "vq" is an array.
        /// </summary>
        private static void updateVQ(JsonData progressJsonData, JsonData responseData, string key, string innerKey)
        {
            if (!progressJsonData[key][innerKey].IsArray)
            {
                // Given the caller's checks, only the empty-array case can apply here, and that
                // value is swapped for an empty object.
                if (!JsonDataAdapter.hasOwnProperty(responseData, key) ||
                    (responseData[key][innerKey].IsArray && responseData[key][innerKey].Count == 0))
                {
                    responseData[key][innerKey] = new JsonData();
                    responseData[key][innerKey].SetJsonType(JsonType.Object);
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "g"))
                {
                    responseData[key][innerKey]["g"] = progressJsonData[key][innerKey]["g"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "w"))
                {
                    responseData[key][innerKey]["w"] = progressJsonData[key][innerKey]["w"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "st"))
                {
                    responseData[key][innerKey]["st"] = progressJsonData[key][innerKey]["st"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "s"))
                {
                    responseData[key][innerKey]["s"] = progressJsonData[key][innerKey]["s"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "i"))
                {
                    // Unlike updateVQCopy, an "i" that exists without "h" is replaced by a fresh
                    // object holding "m" and "h".
                    if (JsonDataAdapter.hasOwnProperty(responseData[key][innerKey], "i") &&
                        JsonDataAdapter.hasOwnProperty(responseData[key][innerKey]["i"], "h"))
                    {
                        responseData[key][innerKey]["i"]["h"] = progressJsonData[key][innerKey]["i"];
                    }
                    else
                    {
                        responseData[key][innerKey]["i"] = new JsonData();
                        if (!JsonDataAdapter.hasOwnProperty(responseData[key][innerKey]["i"], "m"))
                        {
                            responseData[key][innerKey]["i"]["m"] = SViralQuestLocation.MAX_NEED_FRIENDS;
                        }

                        responseData[key][innerKey]["i"]["h"] = progressJsonData[key][innerKey]["i"];
                    }
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][innerKey], "l"))
                {
                    // Likewise, an existing "l" without "h" is rebuilt with h = 0 and "m" from
                    // MAX_NEED_LEVELS.
                    if (JsonDataAdapter.hasOwnProperty(responseData[key][innerKey], "l") &&
                        JsonDataAdapter.hasOwnProperty(responseData[key][innerKey]["l"], "h"))
                    {
                        JsonData[] ordersArray = JsonDataAdapter.toArray(progressJsonData[key][innerKey]["l"]);
                        responseData[key][innerKey]["l"]["h"] = ordersArray.Length;
                    }
                    else
                    {
                        responseData[key][innerKey]["l"] = new JsonData();
                        if (!JsonDataAdapter.hasOwnProperty(responseData[key][innerKey]["l"], "m"))
                        {
                            responseData[key][innerKey]["l"]["m"] = SViralQuestLocation.MAX_NEED_LEVELS;
                        }

                        responseData[key][innerKey]["l"]["h"] = 0;
                    }
                }
            }
        }
    }
}
