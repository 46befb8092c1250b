/*
 * Describes one day's reward in the daily bonus week, as built from the daily bonus XML.
 */
using System;
using UnityEngine;

namespace Kitchen
{
    public class DailyBonusItemData
    {
        public int dayId;

        public string dayItemId;

        /// <summary>
        /// Numeric form of dayItemId for inventory lookups; ids that are not numbers, such as
        /// "money", give 0.
        /// </summary>
        public int dayItemIdNum
        {
            get
            {
                int val = 0;

                return Int32.TryParse(dayItemId, out val) ? val : 0;
            }
        }

        public int dayItemCount;

        public Sprite dayItemSprite;

        public RandomBonusItemType dayItemType;
    }
}
