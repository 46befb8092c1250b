/*
 * A static pass-through to Unity PlayerPrefs, plus two shared key-name constants. Every method
 * forwards its arguments unchanged, so storage, defaults and persistence all follow PlayerPrefs.
 */
using UnityEngine;

namespace Server
{
    public class PlayerPrefsModifyHelper
    {
        public const string TUTORIAL_STATUS = "tutorialStatus";
        public const string LAST_LOGIN_TIME = "lastLoginTime";

        /// <summary>
        /// Clears every stored key, not only the two named here.
        /// </summary>
        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// Set calls are written to disk only on Save or on a normal application quit.
        /// </summary>
        public static void Save()
        {
            PlayerPrefs.Save();
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        /// <summary>
        /// defaultValue is returned when the key is absent, so GetInt on an unset key gives 0.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int newValue)
        {
            PlayerPrefs.SetInt(key, newValue);
        }

        /// <summary>
        /// An unset key yields the empty string unless another default is passed.
        /// </summary>
        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string newValue)
        {
            PlayerPrefs.SetString(key, newValue);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static void SetFloat(string key, float newValue)
        {
            PlayerPrefs.SetFloat(key, newValue);
        }
    }
}
