/*
 * Labels the random-bonus slot with the localized day title and the day number, and highlights it
 * when that day is today.
 */
using app;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class RandomDailyBonusItemView : MonoBehaviour
    {
        [SerializeField] private Text _titleText;

        [SerializeField] private Image  _selection;

        public void SetRandomBonusItem(int day, bool isCurrentDay)
        {
            _titleText.text = Game.instance.getText("DAILY_DAY") + " " + day;
            _selection.enabled = isCurrentDay;
        }
    }
}
