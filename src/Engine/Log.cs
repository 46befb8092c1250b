/*
 * ILog implementation that forwards each call straight to the matching Unity Debug method. The
 * Format variants hand their arguments to Unity's string.Format-style formatting.
 */
using System;
using UnityEngine;

namespace Engine
{
    public class Log : ILog
    {
        public void log(string text)
        {
            Debug.Log(text);
        }

        /// <summary>
        /// Resource messages get no channel of their own; they show up as ordinary log entries,
        /// just like log.
        /// </summary>
        public void logResource(string text)
        {
            Debug.Log(text);
        }

        public void logWarning(string text)
        {
            Debug.LogWarning(text);
        }

        public void logError(string text)
        {
            Debug.LogError(text);
        }

        public void logException(Exception ex)
        {
            Debug.LogException(ex);
        }

        public void logFormat(string text, params object[] args)
        {
            Debug.LogFormat(text, args);
        }

        public void logWarningFormat(string text, params object[] args)
        {
            Debug.LogWarningFormat(text, args);
        }

        public void logErrorFormat(string text, params object[] args)
        {
            Debug.LogErrorFormat(text, args);
        }
    }
}
