/*
 * Carries one random reward's count, sprite and type to the popup's view.
 */
using UnityEngine;

namespace Kitchen
{
    public class RandomBonusItemData
    {
        public int DayItemCount;

        public Sprite DayItemSprite;

        public RandomBonusItemType DayItemType;
    }
}
