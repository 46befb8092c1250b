/*
 * Holds the inspector-set status, title, reward image and count text for one daily bonus slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class DailyItemStatusView : MonoBehaviour
    {
        public DailyBonusItemViewStatus ItemStatus;

        public Text DayTitleText;

        public Image RewardImg;

        public Text RewardCounterText;
    }
}
