/*
 * Backs the random-bonus popup. setData wraps sprite, count and type into one bundle and raises
 * InitRandomBonus with it, and close ends the window with CLOSE or SHARE as its result.
 */
using Engine;
using System;
using UnityEngine;

namespace Kitchen
{
    public class DailyRandomBonusModel : IDailyRandomBonusModel
    {
        public class Result
        {
            public const string CLOSE = "CLOSE";

            public const string SHARE = "SHARE";
        }

        private readonly IUIManager _uiManager;

        public const string InitRandomBonus = "initRandomBonus";

        public Action<string, object, object> OnChanged { get; set; }

        public DailyRandomBonusModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init() { }
        public void destroy() { }
        public void closeByTap() { }

        public void setData(Sprite rewardImage, int rewardCount, RandomBonusItemType type)
        {
            RandomBonusItemData randomBonusBundle = new RandomBonusItemData()
            {
                DayItemCount = rewardCount,
                DayItemSprite = rewardImage,
                DayItemType = type
            };

            // The bundle travels in the old-value argument, which is where the presenter reads it.
            WindowModelHelper.safeCall(OnChanged, InitRandomBonus, randomBonusBundle, null);
        }

        public void close(bool isShare)
        {
            // DailyBonusView's callback turns this result into receive(false) or receive(true) on
            // the daily bonus model.
            _uiManager.closeWindow(this, isShare ? Result.SHARE : Result.CLOSE);
        }
    }
}
