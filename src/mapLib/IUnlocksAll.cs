/*
 * Contract for location unlocks read from an XmlNode: counts and per-index XML, refresh by user
 * level, adding unlocks, avatar updates, and an OnChanged callback taking a string and two
 * objects.
 */
using System;
using System.Xml;
using LitJson;

namespace mapLib
{
    public interface IUnlocksAll
    {
        XmlNode xml { get; set; }
        int xmlUnlocksCount { get; }
        XmlNode getUnlockXml(int unlock);
        UnlockLocation activedUnlock { get; }
        void updateUnlocks(int userLevel);
        void checkDataOpensUnlock(int idLevel, int value);
        string giveAvatarLink(string value);
        UnlockLocation addUnlock(int value);
        void updateAvatar(int idUnlock);
        /// <summary>
        /// Takes LitJson JsonData, so callers pass parsed JSON rather than XML here.
        /// </summary>
        bool checkBtnBlocked(JsonData value);
        Action<string, object, object> OnChanged { get; set; }
    }
}
