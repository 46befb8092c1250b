/*
 * Decides whether to show the first offer, recording the current day's start in PlayerPrefs so it
 * returns true at most once per Engine.Utils.Day interval.
 */
using Facebook.Unity;
using System;
using UnityEngine;

namespace Server
{
    public class SNewFirstOfferLogic
    {
        private const string FIRST_OFFER_KEY_LAST_SHOW_DAY = "FIRST_OFFER_KEY_LAST_SHOW_DAY";

        public bool needToShowFirstOffer()
        {
            long date;
            // A missing or unparsable stored value counts as 0, so the first call returns true.
            if (!Int64.TryParse(PlayerPrefs.GetString(FIRST_OFFER_KEY_LAST_SHOW_DAY, "0"), out date)) { date = 0; }
            long nowdate = Utilities.TotalSeconds(DateTime.Now.Date);
            if (nowdate - date >= Engine.Utils.Day)
            {
                // The day is stored only when returning true, which makes later calls return false
                // until the interval has passed again.
                PlayerPrefs.SetString(FIRST_OFFER_KEY_LAST_SHOW_DAY, nowdate.ToString());
                return true;
            }
            return false;
        }
    }
}
