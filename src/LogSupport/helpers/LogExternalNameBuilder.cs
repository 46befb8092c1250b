/*
 * Builds the upload name for a log file from the product name with spaces and colons turned into
 * underscores, the app version, the user id and the file's own name, ending in ".gz". Example:
 * product "My Game: X", version V, user U and a.log give My_Game__X_vV_U_a.log.gz.
 */
using System.IO;
using UnityEngine;

namespace LogSupport.helpers
{
    public static class LogExternalNameBuilder
    {
        public static string getExternalName(string userId, string logFile)
        {
            Debug.Log("FILE: " + logFile);
            return string.Format("{0}_v{1}_{2}_{3}.gz", getFileNameSafeProductName(), Application.version, userId, Path.GetFileName(logFile));
        }

        private static string getFileNameSafeProductName()
        {
            return Application.productName.Replace(' ', '_').Replace(':', '_');
        }
    }
}
