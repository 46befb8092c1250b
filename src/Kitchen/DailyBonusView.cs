/*
 * Shows the daily bonus week. The model's data arrives through the presenter, filling one slot per
 * fixed day and highlighting the random day when it is today. On that day the receive button opens
 * the random-bonus popup and maps its CLOSE or SHARE result to taking the reward, without or with
 * a share post. On other days the button closes through the model, which also grants the reward.
 */
using Engine;

using System.Collections.Generic;
using UnityEngine;
using utils;
using Zenject;

namespace Kitchen
{
    public class DailyBonusView : MonoBehaviour, IWindowView
    {
        [Inject] private readonly IUIManager _uiManager;

        [SerializeField] private List<DailyBonusItemView> _days;
        
        [SerializeField] private RandomDailyBonusItemView _randomDay;
        
        private DailyBonusPresenter _presenter;

        private int _currentDay;

        private bool _isLastWeekDay = false;

        private DailyBonusItemData _randomBonusItem;
        
        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (DailyBonusPresenter)presenter;
        }

        public void InitDayItems(List<DailyBonusItemData> daysItemData, LitJson.JsonData dailyBonusData)
        {
            // Defaults to 0 here, while the model assumes day 1 when "d" is missing.
            _currentDay = JsonDataAdapter.hasOwnProperty(dailyBonusData, "d") ? (int)dailyBonusData["d"] : 0;

            // Indexes daysItemData by slot, so it needs at least as many entries as _days has; the
            // model trims its list to four.
            for(int i = 0; i < _days.Count; i++)
            {
                _days[i].SetDailyBonusItem(daysItemData[i], _currentDay);
            }
        }

        public void InitRandomItem(DailyBonusItemData randomItemData, LitJson.JsonData dailyBonusData)
        {
            _currentDay = JsonDataAdapter.hasOwnProperty(dailyBonusData, "d") ? (int)dailyBonusData["d"] : 0;

            _randomBonusItem = randomItemData;

            // Only the random day's id is compared; when it equals the current day, the receive
            // button opens the random-bonus popup.
            _isLastWeekDay = _currentDay == _randomBonusItem.dayId ? true : false;

            _randomDay.SetRandomBonusItem(_randomBonusItem.dayId, _isLastWeekDay);
        }

        public void ReceivePressed()
        {
            if (_isLastWeekDay)
            {
                // Sprite, count and type are passed in the order DailyRandomBonusModel.setData
                // takes them; any result string other than CLOSE or SHARE does nothing.
                _uiManager.showWindow(typeof(DailyRandomBonusWindow), -1, delegate (Window sender, object result)
                {
                    switch ((string)result)
                    {
                        case DailyRandomBonusModel.Result.CLOSE:
                            _presenter.receivePressed(false);
                            break;

                        case DailyRandomBonusModel.Result.SHARE:
                            _presenter.receivePressed(true);
                            break;
                    }
                }, true).setData(new object[] { _randomBonusItem.dayItemSprite, _randomBonusItem.dayItemCount, _randomBonusItem.dayItemType });
            }
            else
            {
                _presenter.closePressed();
            }
        }

        public void ClosePressed()
        {
            _presenter.closePressed();
        }
    }
}
