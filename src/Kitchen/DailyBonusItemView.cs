/*
 * Renders one day of the daily bonus calendar. It picks one of several prepared status views from
 * the day's parity and its position relative to the current day. Only that view is activated, and
 * it is filled with the title, reward count and sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Models;
using app;
using Xmls;
using utils;

namespace Kitchen
{
    public class DailyBonusItemView : MonoBehaviour
    {
        [SerializeField]
        private List<DailyItemStatusView> _allStatuses;

        private bool _isItemUsed = false;

        private bool _isItemCurrent = false;

        private bool _isItemCasual = false;

        public void SetDailyBonusItem(DailyBonusItemData model, int currentDay)
        {
            // Odd days use the Wide layouts and even days the High ones.
            _isItemCasual = (model.dayId & 1) != 0;
            _isItemUsed = model.dayId < currentDay;
            _isItemCurrent = model.dayId == currentDay;

            var statusView = GetCurrentStateViewData(GetActiveStatus());
            statusView.DayTitleText.text = Game.instance.getText("DAILY_DAY") + " " + model.dayId;
            statusView.RewardCounterText.text = "X" + model.dayItemCount;
            statusView.RewardImg.sprite = model.dayItemSprite;
        }

        /// <summary>
        /// Current takes priority over used. dayId 3 with currentDay 3 gives WideCurrentFuture,
        /// dayId 2 with currentDay 5 gives HighUsed, and dayId 6 with currentDay 5 gives
        /// HighNotUsed.
        /// </summary>
        private DailyBonusItemViewStatus GetActiveStatus()
        {
            DailyBonusItemViewStatus newStatus;

            if (_isItemCurrent)
            {
                newStatus = _isItemCasual ? DailyBonusItemViewStatus.WideCurrentFuture : DailyBonusItemViewStatus.HighCurrentFuture;
            }
            else if (_isItemUsed)
            {
                newStatus = _isItemCasual ? DailyBonusItemViewStatus.WideUsed : DailyBonusItemViewStatus.HighUsed;
            }
            else
            {
                newStatus = _isItemCasual ? DailyBonusItemViewStatus.WideNotUsed : DailyBonusItemViewStatus.HighNotUsed;
            }

            return newStatus;
        }

        /// <summary>
        /// Every status object is deactivated except those matching, which are activated. With
        /// several matches the last is returned; with none the result is null and SetDailyBonusItem
        /// fails on it.
        /// </summary>
        private DailyItemStatusView GetCurrentStateViewData(DailyBonusItemViewStatus neededStatus)
        {
            DailyItemStatusView activeStatus = null;

            for (int i = 0; i < _allStatuses.Count; i++)
            {
                var item = _allStatuses[i];
                if (item.ItemStatus == neededStatus)
                {
                    activeStatus = item;
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }

            return activeStatus;
        }
    }
}
