/*
 * Decides which parts of the UI need refreshing after a progress update by looking for known
 * nested fields in the received data, then reports the result through the two callbacks passed in.
 */
using System;
using System.Collections.Generic;
using LitJson;
using utils;
using externalLib;

namespace Server
{
    public static class ProgressManagerHelper
    {
        /// <summary>
        /// Each entry maps one section key to one field inside it. The inner dictionaries are
        /// looked up by reference, which works in checkAfterProgressUpdate because it indexes with
        /// the same instance it is iterating.
        /// </summary>
        static private Dictionary<Dictionary<string, string>, ProgressUpdateType> dataToCheck =
            new Dictionary<Dictionary<string, string>, ProgressUpdateType>
                {
                    {new Dictionary<string, string>{{"u", "ul"}}, ProgressUpdateType.MainMenu},
                    {new Dictionary<string, string>{{"u", "ie"}}, ProgressUpdateType.TopPanel},
                    {new Dictionary<string, string>{{"i", "i"}}, ProgressUpdateType.WithoutUi},
                    {new Dictionary<string, string>{{"t", "t"}}, ProgressUpdateType.DownPanel},
                    {new Dictionary<string, string>{{"p", "m"}}, ProgressUpdateType.MainMenu},
                    {new Dictionary<string, string>{{"p", "ce"}}, ProgressUpdateType.DownPanel}
                };


        public static void checkAfterProgressUpdate(
            JsonData userData,
            SyncProgressManagerEvent onProgressUpdate,
            SyncProgressManagerUiUpdateEvent onProgressUiUpdate
        )
        {
            List<ProgressUpdateType> needViewUpdate = new List<ProgressUpdateType>();

            foreach (string userKey in userData.Keys)
            {
                foreach (KeyValuePair<Dictionary<string, string>, ProgressUpdateType> data in dataToCheck)
                {
                    if (data.Key.ContainsKey(userKey))
                    {
                        var dict = data.Key;
                        string keyToCheck = dict[userKey];

                        if (userData[userKey].hasOwnProperty(keyToCheck))
                        {
                            ProgressUpdateType progress = dataToCheck[dict];
                            if (!needViewUpdate.Contains(progress))
                                needViewUpdate.Add(dataToCheck[dict]);
                        }
                    }
                }
            }

            // WorldMap is added unconditionally and appears in no mapping, so it is always
            // reported exactly once.
            needViewUpdate.Add(ProgressUpdateType.WorldMap);

            // MainMenu goes only through the bool; every other type goes through
            // onProgressUiUpdate. E.g. {'u':{'ie':1},'p':{'m':2}} gives true, then TopPanel and
            // WorldMap.
            onProgressUpdate.Invoke(needViewUpdate.Contains(ProgressUpdateType.MainMenu));
            foreach (ProgressUpdateType t in needViewUpdate)
            {
                if (t != ProgressUpdateType.MainMenu)
                {
                    onProgressUiUpdate.Invoke(t);
                }
            }
        }
    }
}
