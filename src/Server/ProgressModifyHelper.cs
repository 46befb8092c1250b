/*
 * Merges a received progress update into the locally stored progress tree and returns the tree
 * serialized as JSON. modify walks each top-level section of the update. The 'u' and 'p' sections
 * are merged field by field, only into fields the local tree already has, and some fields take
 * client state instead of the update. Other sections are copied into section-specific slots, with
 * helpers for offers and the viral quest data. Both quest helpers extend the local level list up
 * to the player's highest open level.
 */
using System;
using System.Linq;
using LitJson;
using utils;
using externalLib;
using app;
using Security;
using UnityEngine;

namespace Server
{
    public static class ProgressModifyHelper
    {
        /// <summary>
        /// progressData is modified in place and also returned as JSON; aiData can gain a 'mu'
        /// array under 'p'.
        /// </summary>
        public static string modify(JsonData progressData, JsonData aiData)
        {
            Debug.Log("\n---------------------PROGRESS MODIFICATION START----------------------");
            foreach (string upKey in aiData.Keys)
            {
                
                JsonData fields = aiData[upKey];

                if (upKey == "u" || upKey == "p")
                {
                    var keys = fields.Keys;
                    // Gives the update's 'p' section an empty 'mu' array when it has none.
                    if (upKey.Equals("p") && !aiData[upKey].hasOwnProperty("mu"))
                    {
                        JsonData mu = new JsonData();
                        mu.SetJsonType(JsonType.Array);
                        aiData[upKey]["mu"] = mu;
                    }
                    
                    foreach (string key in keys)
                    {
                        // A field absent from the local section is never added, only logged.
                        if (progressData.hasOwnProperty(upKey) && progressData[upKey].hasOwnProperty(key))
                        {
                            // Gold and money may arrive encoded: hyphens are stripped, a
                            // digits-only result is parsed directly, and anything else is
                            // decrypted via SecureData.DecryptRijndael and parsed. A non-numeric
                            // result makes int.Parse throw.
                            if (upKey == "u" && (key == "g" || key == "m"))
                            {
                                string cryptic = ((String) aiData[upKey][key].ToString()).Replace("-", "");
                                
                                int val = cryptic.All(char.IsDigit) ? int.Parse(cryptic) : int.Parse(SecureData.DecryptRijndael(cryptic));
                                progressData[upKey][key] = val;
                                continue;
                            }

                            // These fields ignore the update's value: 'lt' takes the client's
                            // server time, while 'ni' and 'nn' take the social profile's big image
                            // URL and first name.
                            if (key == "lt")
                            {
                                progressData[upKey][key] = app.Game.instance.serverTime;
                            }
                            else if (key == "ni")
                            {
                                progressData[upKey][key] = Social.ProfileSocial.userData.bigImageUrl;  
                            }
                            else if (key == "nn")
                            {
                                progressData[upKey][key] = Social.ProfileSocial.userData.first_name;  
                            }
                            else if (key == "dl")
                            {
                                // For 'dl' only the local 'e' is replaced, by the update's 'q',
                                // and only when the local entry has 'e'.
                                if (progressData[upKey][key].hasOwnProperty("e"))
                                {
                                    progressData[upKey][key]["e"] = aiData[upKey][key]["q"];
                                }
                            }
                            else if (key == "vq")
                            {
                                // The copy always goes into the 'u' section's 'vq', also when the
                                // field came under 'p'.
                                updateVQCopy(progressData["u"], aiData, upKey, key);
                            }
                            else
                            {
                                progressData[upKey][key] = aiData[upKey][key];
                            }
                        }
                        else
                        {
                            UnityEngine.Debug.Log("\t\t[ * NOT modified field ] [" + upKey + "] " + key);
                        }
                    }
                    // The 'u' and 'p' sections never reach the section handling below.
                    continue;
                }

                // Top-level 'vq', 'aa' and 'l' are handled even if the local tree lacks them;
                // every other section is applied only when it already exists locally.
                if (upKey == "vq")
                {
                    // updateVQ gets the 'u' section, so the quest data ends up at u.vq.
                    updateVQ(progressData["u"], upKey, aiData);
                }
                else if (upKey == "aa")
                {
                    // Active actions live inside the user section at u.aa, replacing any previous
                    // value.
                    progressData["u"]["aa"] = aiData[upKey];
                    continue;
                }
                else if (upKey == "l")
                {
                    updateCommonOffers(progressData, aiData, upKey);
                    continue;
                }
                else if (progressData.hasOwnProperty(upKey))
                {
                    if (upKey == "t")
                    {
                        // Tasks are wrapped as {'t': list}; an empty update stores {'t': null}
                        // instead of an empty list.
                        if (aiData[upKey].Count == 0)
                        {
                            JsonData tasks = new JsonData();
                            tasks.SetJsonType(JsonType.Object);
                            tasks["t"] = null;
                            progressData[upKey] = tasks;
                        }
                        else 
                        {
                            JsonData tasks = new JsonData();
                            tasks.SetJsonType(JsonType.Object);
                            tasks["t"] = aiData[upKey];
                            progressData[upKey] = tasks;
                        }
                    }
                    else if (upKey == "g")
                    {
                        // These sections keep their local wrapper: 'g' goes to g.g, 'ur' and 'pr'
                        // to their 'u' field, 'oi' to i.e and 'i' to i.i.
                        progressData[upKey][upKey] = aiData[upKey];
                    }
                    else if (upKey == "ur" || upKey == "pr")
                    {
                        progressData[upKey]["u"] = aiData[upKey];
                    }
                    else if (upKey == "oi")
                    {
                        progressData["i"]["e"] = aiData[upKey];
                    }
                    else if (upKey == "i")
                    {
                        progressData[upKey]["i"] = aiData[upKey];
                    }
                    else
                    {
                        // Any other existing section is replaced wholesale.
                        progressData[upKey] = aiData[upKey];
                    }
                }
            }

            Debug.Log("---------------------PROGRESS MODIFICATION END----------------------\n\n");

            // Serialized with the Json helper after all sections are applied.
            return Json.ToJson(progressData);
        }

        /// <summary>
        /// Replaces progressData.common with a fresh object on every call, dropping its earlier
        /// contents; for key 'l' it then stores the update's l.c at common.l.c.
        /// </summary>
        private static void updateCommonOffers(JsonData progressData, JsonData aiData, String key)
        {
            progressData["common"] = new JsonData();
            progressData["common"].SetJsonType(JsonType.Object);
            
            if (key == "l")
            {
                progressData["common"][key] = new JsonData();
                progressData["common"][key].SetJsonType(JsonType.Object);
                progressData["common"][key]["c"] = aiData[key]["c"];
            }
        }

        // update localProgressData["u"]["vq"]
        private static void updateVQCopy(JsonData localProgressData, JsonData aiData, String key, String innerKey)
        {
            // Only an object-shaped update is merged; an array value returns at once.
            if (aiData[key][innerKey].IsArray) return;
            // An empty local array is turned into an object so named fields can be set on it.
            if (localProgressData[innerKey].IsArray && localProgressData[innerKey].Count == 0)
            {
                localProgressData[innerKey] = new JsonData();
                localProgressData[innerKey].SetJsonType(JsonType.Object);
            }
            // Fields 'g', 'w', 'st', 's' and 'i' are copied only when present in the update.
            if (aiData[key][innerKey].hasOwnProperty("g"))
            {
                localProgressData[innerKey]["g"] = aiData[key][innerKey]["g"];
            }
            if (aiData[key][innerKey].hasOwnProperty("w"))
            {
                localProgressData[innerKey]["w"] = aiData[key][innerKey]["w"];
            }
            if (aiData[key][innerKey].hasOwnProperty("st"))
            {
                localProgressData[innerKey]["st"] = aiData[key][innerKey]["st"];
            }
            if (aiData[key][innerKey].hasOwnProperty("s"))
            {
                localProgressData[innerKey]["s"] = aiData[key][innerKey]["s"];
            }
            if (aiData[key][innerKey].hasOwnProperty("i"))
            {
                localProgressData[innerKey]["i"] = aiData[key][innerKey]["i"];
            }
            if (aiData[key][innerKey].hasOwnProperty("l"))
            {
                // Known levels are extended rather than replaced: the last id is read as a number
                // and every id after it up to maxOpenLevelId is appended. E.g. local [3,4] with
                // max 7 appends 5, 6, 7; an empty list counts as 0 and starts at 1.
                if (localProgressData[innerKey].hasOwnProperty("l")) // already have
                {
                    var localLevels = localProgressData[innerKey]["l"].toArray().ToList();
                    int lastLevelValue = 0;
                    if (localLevels.Count >= 1)
                    {
                        lastLevelValue = int.Parse(localLevels[localLevels.Count - 1].ToString());
                    }
                    if (lastLevelValue < app.Game.instance.user.maxOpenLevelId)
                    {
                        for (int i = lastLevelValue + 1; i <= app.Game.instance.user.maxOpenLevelId; i++)
                        {
                            localProgressData[innerKey]["l"].Add(i);
                        }
                    }
                }
                else
                {
                    // Without a local list, the update's list is stored as is.
                    localProgressData[innerKey]["l"] = new JsonData();
                    localProgressData[innerKey]["l"].SetJsonType(JsonType.Array);
                    localProgressData[innerKey]["l"] = aiData[key][innerKey]["l"];
                }
            }
        }

        /// <summary>
        /// Same merge as updateVQCopy but for a top-level 'vq' section, with two differences: 'i'
        /// takes the update's i.h, and a missing level list is built rather than copied.
        /// </summary>
        private static void updateVQ(JsonData progressData, String key, JsonData aiData)
        {
            Debug.Log("--- start updateVQ --- ");
            Debug.LogFormat("localProgressData {0}", progressData.ToJson());
            Debug.LogFormat("aiData {0}", aiData.ToJson());

            // The same array and empty-array rules as in updateVQCopy apply here.
            if (aiData[key].IsArray) return;
            if (progressData[key].IsArray && progressData[key].Count == 0)
            {
                progressData[key] = new JsonData();
                progressData[key].SetJsonType(JsonType.Object);
            }
            if (aiData[key].hasOwnProperty("g"))
            {
                progressData[key]["g"] = aiData[key]["g"];
            }
            if (aiData[key].hasOwnProperty("w"))
            {
                progressData[key]["w"] = aiData[key]["w"];
            }
            if (aiData[key].hasOwnProperty("st"))
            {
                progressData[key]["st"] = aiData[key]["st"];
            }
            if (aiData[key].hasOwnProperty("s"))
            {
                progressData[key]["s"] = aiData[key]["s"];
            }
            if (aiData[key].hasOwnProperty("i"))
            {
                progressData[key]["i"] = aiData[key]["i"]["h"];
            }
            if (aiData[key].hasOwnProperty("l"))
            {
                if (progressData[key].hasOwnProperty("l")) // already have
                {
                    var localLevels = progressData[key]["l"].toArray().ToList();
                    int lastLevelValue = 0;
                    if (localLevels.Count >= 1)
                    {
                        lastLevelValue = int.Parse(localLevels[localLevels.Count - 1].ToString());
                    }
                    if (lastLevelValue < app.Game.instance.user.maxOpenLevelId)
                    {
                        for (int i = lastLevelValue + 1; i <= app.Game.instance.user.maxOpenLevelId; i++)
                        {
                            progressData[key]["l"].Add(i);
                        }
                    }
                }
                else
                {
                    // The new list counts up from SViralQuestLocation.SHOW_AFTER_LEVEL to
                    // maxOpenLevelId and stops once it holds l.m entries. E.g. with l.m = 3 and
                    // five levels open from the start level, only the first three ids are added. A
                    // mark of 0 or less leaves it empty.
                    progressData[key]["l"] = new JsonData();
                    progressData[key]["l"].SetJsonType(JsonType.Array);
                    int mark = (int)aiData[key]["l"]["m"];
                    for (int i = SViralQuestLocation.SHOW_AFTER_LEVEL; i <= app.Game.instance.user.maxOpenLevelId; i++)
                    {
                        if (progressData[key]["l"].Count >= mark) break;
                        progressData[key]["l"].Add(i);
                    }
                }
            }
            Debug.Log("--- end updateVQ --- ");
        }

        /// <summary>
        /// Logs every section of a progress tree, reading tasks at t.t, 'ur' and 'pr' at their 'u'
        /// field and items at i.e and i.i, the same slots modify writes to.
        /// </summary>
        private static void printOutFields(JsonData progressData)
        {
            UnityEngine.Debug.Log("\n---------------------PROGRESS BODY START----------------------");

            foreach (string upKey in progressData.Keys)
            {
                UnityEngine.Debug.Log("\t[ p.body ] [" + upKey + "] " + upKey);

                JsonData fields = progressData[upKey];

                if (upKey == "u" || upKey == "p")
                {
                    foreach (string key in fields.Keys)
                    {
                        UnityEngine.Debug.Log("\t\t[ p.body ] [" + upKey + "] " + key + " : " + progressData[upKey][key]);
                    }
                    continue;
                }

                if (upKey == "t")
                {
                    UnityEngine.Debug.Log("\t\t[ p.body ] [" + upKey + "]  : " + progressData[upKey][upKey]);
                    continue;
                }
                else if (upKey == "ur" || upKey == "pr")
                {
                    UnityEngine.Debug.Log("\t\t[ p.body ] [" + upKey + "]  : " + progressData[upKey]["u"]);
                    continue;
                } 
                else if (upKey == "i") 
                {
                    if (progressData[upKey].hasOwnProperty("e"))
                    {
                        UnityEngine.Debug.Log("\t\t[ p.body ] [" + upKey + "]['e']  : " + progressData[upKey]["e"]);
                    }

                    if (progressData[upKey].hasOwnProperty("i"))
                    {
                        UnityEngine.Debug.Log("\t\t[ p.body ] [" + upKey + "]['i']  : " + progressData[upKey]["i"]);
                    }

                    continue;
                }


                else 
                {
                    UnityEngine.Debug.Log("\t\t[ p.body ] [" + upKey + "]  : " + progressData[upKey]);
                }
            }

            UnityEngine.Debug.Log("---------------------PROGRESS BODY END----------------------\n\n");
        }
    }
}
