/*
 * Static helpers for loading JSON through a resource loader or manager, Unix time, path and
 * object-name strings, filling dictionaries, and coroutines that copy a Unity async operation's or
 * WWW download's progress and outcome into an AsyncProcess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Engine
{
    public static class Utils
    {
        /// <summary>
        /// Seconds in a day: 86400.
        /// </summary>
        public const int Day = 24 * 60 * 60;

        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static T loadObjectFromJson<T>(string path, IResourceLoader resourceLoader)
        {
            return JsonConvert.DeserializeObject<T>(resourceLoader.loadText(path));
        }

        public static T loadObjectFromJson<T>(string path, IResourceManager resourceManager)
        {
            return JsonConvert.DeserializeObject<T>(resourceManager.loadText(path));
        }

        public static string removeFileExtension(string path)
        {
            int dot = path.LastIndexOf('.');

            // Only a dot after the last slash counts: "a.b/c" stays whole, "a/c.txt" becomes
            // "a/c".
            return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
        }

        public static int unixTime()
        {
            // Truncated to whole seconds.
            return (int)(DateTime.UtcNow - _epoch).TotalSeconds;
        }

        public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
        {
            // Returned in the machine's local time zone.
            return _epoch.AddSeconds(unixTimeStamp).ToLocalTime();
        }

        public static Dictionary<string, object> addKeyValues(Dictionary<string, object> dict, params object[] keyValues)
        {
            // Reads alternating keys and values; keys go through ToString and later duplicates
            // overwrite earlier ones. An odd count throws IndexOutOfRangeException on the last
            // key.
            for (int i = 0; i < keyValues.Length; i += 2)
            {
                dict[keyValues[i].ToString()] = keyValues[i + 1];
            }

            return dict;
        }

        public static string createFullNameOfObject(Component component)
        {
            string name = component.gameObject.name;

            for (Transform parent = component.transform.parent; parent != null; parent = parent.parent)
            {
                // Example: object C under B under A gives "A/B/C".
                name = parent.gameObject.name + "/" + name;
            }

            return name;
        }

        public static IEnumerator waitForAsyncOperation(AsyncOperation operation, AsyncProcess res, Action onCompleted)
        {
            while (!operation.isDone)
            {
                res.progress = operation.progress;
                yield return null;
            }

            // Progress is set to 1 at the end whatever the operation last reported.
            res.progress = 1;
            res.isDone = true;

            if (onCompleted != null)
                onCompleted();
        }

        public static IEnumerator waitForWWW(WWW www, AsyncProcess res, Action onCompleted)
        {
            while (!www.isDone)
            {
                res.progress = www.progress;
                yield return null;
            }

            res.error = www.error;
            // On error the result stays null and the error text is kept; otherwise the result is
            // the WWW itself.
            res.result = string.IsNullOrEmpty(www.error) ? www : null;
            res.progress = 1;
            res.isDone = true;

            if (onCompleted != null)
                onCompleted();
        }
    }
}
