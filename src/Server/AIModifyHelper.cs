using System;
using System.Collections;
using System.Collections.Generic;
using externalLib;
using UnityEngine;
using LitJson;
using utils;

namespace Server
{
    public static class AIModifyHelper
    {
        public static string modify(JsonData progressData, string aiBody, bool zeroPack = false)
        {
            JsonData initData = progressData;
            JsonData aiResponseData = Json.ToObject(aiBody);
            JsonData aiData = aiResponseData["response"];
            Debug.Log("\n---------------------AI MODIFICATION START----------------------");
            ICollection key = ((IDictionary)initData).Keys;

            if (zeroPack)
            {
                checkEndedOffers(initData, aiData);
            }
            foreach (string onBlockKey in key)
            {
                JsonData keyData = initData[onBlockKey];
                if (onBlockKey == "u" || onBlockKey == "p")
                {
                    foreach (string subKey in ((IDictionary)keyData).Keys)
                    {
                        if (JsonDataAdapter.hasOwnProperty(aiData, onBlockKey) &&
                            JsonDataAdapter.hasOwnProperty(aiData[onBlockKey], subKey))
                        {
                            if (subKey == "dl")
                            {
                                if (JsonDataAdapter.hasOwnProperty(initData[onBlockKey][subKey], "e"))
                                {
                                    int isDailyRewardAvalible = int.Parse(initData[onBlockKey][subKey]["e"].ToString());
                                    if (JsonDataAdapter.hasOwnProperty(aiData[onBlockKey][subKey], "s"))
                                    {
                                        aiData[onBlockKey][subKey]["s"] = isDailyRewardAvalible == 1;
                                        aiData[onBlockKey][subKey]["q"] = isDailyRewardAvalible;
                                    }
                                }
                            }
                            else if (subKey == "ap")
                            {
                                aiData[subKey] = initData[onBlockKey][subKey];
                            }
                            else if (subKey == "vq")
                            {
                                updateVQ(initData, aiData, onBlockKey, subKey);
                            }
                            else
                            {
                                aiData[onBlockKey][subKey] = initData[onBlockKey][subKey];
                            }
                        }
                        else if (subKey == "vq")
                        {
                            updateVQCopy(initData, aiData, onBlockKey, subKey);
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
                        if (onBlockKey == "t")
                        {
                            if ((initData[onBlockKey][onBlockKey].IsString && ((string)initData[onBlockKey][onBlockKey]) == "") || (initData[onBlockKey][onBlockKey].IsObject && initData[onBlockKey][onBlockKey].Count == 0))
                            {
                                JsonData emptyTData = new JsonData();
                                emptyTData.SetJsonType(JsonType.Object);
                                aiData[onBlockKey] = emptyTData;
                            }
                            else
                            {
                                aiData[onBlockKey] = initData[onBlockKey][onBlockKey];
                            }
                        }
                        else if (onBlockKey == "g")
                        {
                            aiData[onBlockKey] = initData[onBlockKey][onBlockKey];
                        }
                        else if (onBlockKey == "ur" || onBlockKey == "pr")
                        {
                            if (initData[onBlockKey].Count > 0)
                                aiData[onBlockKey] = initData[onBlockKey]["u"];
                        }
                        else if (onBlockKey == "i")
                        {
                            aiData[onBlockKey] = initData[onBlockKey]["i"];
                            if (JsonDataAdapter.hasOwnProperty(initData[onBlockKey], "e"))
                            {
                                aiData["oi"] = initData[onBlockKey]["e"];
                            }
                        }
                        else
                        {
                            aiData[onBlockKey] = initData[onBlockKey];
                        }
                    }
                    else
                    {
                        Debug.LogFormat("\t[ AIModifyHelper field {0} NOT modified", onBlockKey);
                    }
                }
            }
            Debug.Log("---------------------AI MODIFICATION END----------------------\n\n");
            return Json.ToJson(aiResponseData);
        }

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

        private static void updateVQCopy(JsonData progressJsonData, JsonData responseData, string key, string iNkey)
        {
            if (!progressJsonData[key][iNkey].IsArray)
            {
                if (!JsonDataAdapter.hasOwnProperty(responseData, iNkey) ||
                    (responseData[iNkey].IsArray && responseData[iNkey].Count == 0))
                {
                    responseData[iNkey] = new JsonData();
                    responseData[iNkey].SetJsonType(JsonType.Object);
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "g"))
                {
                    responseData[iNkey]["g"] = progressJsonData[key][iNkey]["g"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "w"))
                {
                    responseData[iNkey]["w"] = progressJsonData[key][iNkey]["w"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "st"))
                {
                    responseData[iNkey]["st"] = progressJsonData[key][iNkey]["st"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "s"))
                {
                    responseData[iNkey]["s"] = progressJsonData[key][iNkey]["s"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "i"))
                {
                    if (JsonDataAdapter.hasOwnProperty(responseData[iNkey], "i"))
                    {
                        if (JsonDataAdapter.hasOwnProperty(responseData[iNkey]["i"], "h"))
                        {
                            responseData[iNkey]["i"]["h"] = progressJsonData[key][iNkey]["i"];
                        }
                    }
                    else
                    {
                        responseData[iNkey]["i"] = new JsonData();
                        if (!JsonDataAdapter.hasOwnProperty(responseData[iNkey]["i"], "m"))
                        {
                            responseData[iNkey]["i"]["m"] = 3;
                        }

                        responseData[iNkey]["i"]["h"] = progressJsonData[key][iNkey]["i"];
                    }
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "l"))
                {
                    if (JsonDataAdapter.hasOwnProperty(responseData[iNkey], "l"))
                    {
                        if (JsonDataAdapter.hasOwnProperty(responseData[iNkey]["l"], "h"))
                        {
                            JsonData[] ordersArray = JsonDataAdapter.toArray(progressJsonData[key][iNkey]["l"]);
                            responseData[iNkey]["l"]["h"] = ordersArray.Length;
                        }
                    }
                    else
                    {
                        responseData[iNkey]["l"] = new JsonData();
                        if (!JsonDataAdapter.hasOwnProperty(responseData[iNkey]["l"], "m"))
                        {
                            responseData[iNkey]["l"]["m"] = 15;
                        }

                        responseData[iNkey]["l"]["h"] = 0;
                    }
                }
            }
        }

        private static void updateVQ(JsonData progressJsonData, JsonData responseData, string key, string iNkey)
        {
            if (!progressJsonData[key][iNkey].IsArray)
            {
                if (!JsonDataAdapter.hasOwnProperty(responseData, key) ||
                    (responseData[key][iNkey].IsArray && responseData[key][iNkey].Count == 0))
                {
                    responseData[key][iNkey] = new JsonData();
                    responseData[key][iNkey].SetJsonType(JsonType.Object);
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "g"))
                {
                    responseData[key][iNkey]["g"] = progressJsonData[key][iNkey]["g"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "w"))
                {
                    responseData[key][iNkey]["w"] = progressJsonData[key][iNkey]["w"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "st"))
                {
                    responseData[key][iNkey]["st"] = progressJsonData[key][iNkey]["st"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "s"))
                {
                    responseData[key][iNkey]["s"] = progressJsonData[key][iNkey]["s"];
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "i"))
                {
                    if (JsonDataAdapter.hasOwnProperty(responseData[key][iNkey], "i") &&
                        JsonDataAdapter.hasOwnProperty(responseData[key][iNkey]["i"], "h"))
                    {
                        responseData[key][iNkey]["i"]["h"] = progressJsonData[key][iNkey]["i"];
                    }
                    else
                    {
                        responseData[key][iNkey]["i"] = new JsonData();
                        if (!JsonDataAdapter.hasOwnProperty(responseData[key][iNkey]["i"], "m"))
                        {
                            responseData[key][iNkey]["i"]["m"] = 3;
                        }

                        responseData[key][iNkey]["i"]["h"] = progressJsonData[key][iNkey]["i"];
                    }
                }

                if (JsonDataAdapter.hasOwnProperty(progressJsonData[key][iNkey], "l"))
                {
                    if (JsonDataAdapter.hasOwnProperty(responseData[key][iNkey], "l") &&
                        JsonDataAdapter.hasOwnProperty(responseData[key][iNkey]["l"], "h"))
                    {
                        JsonData[] ordersArray = JsonDataAdapter.toArray(progressJsonData[key][iNkey]["l"]);
                        responseData[key][iNkey]["l"]["h"] = ordersArray.Length;
                    }
                    else
                    {
                        responseData[key][iNkey]["l"] = new JsonData();
                        if (!JsonDataAdapter.hasOwnProperty(responseData[key][iNkey]["l"], "m"))
                        {
                            responseData[key][iNkey]["l"]["m"] = 15;
                        }

                        responseData[key][iNkey]["l"]["h"] = 0;
                    }
                }
            }
        }
    }
}
