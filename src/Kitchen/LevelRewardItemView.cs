/*
 * Fills a level reward entry from LevelRewardItemData: star icons, a key icon and the reward
 * amount. Once the reward is received it also shows a received mark and tints the items with a
 * serialized color.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class LevelRewardItemView : MonoBehaviour
    {
        [SerializeField]
        private List<Image> _stars;

        [SerializeField]
        private Image _key;

        [SerializeField]
        private Text _rewardAmountText;

        [SerializeField]
        private Image _receivedMark;

        [SerializeField]
        private List<Image> _receivedItems;

        [SerializeField]
        private Color _receivedColor;

        public void InitLevelReward(LevelRewardItemData data)
        {
            // Stars are only turned on, never off, for the first StarsAmount entries. StarsAmount
            // must not exceed the star list's size.
            for (int i = 0; i < data.StarsAmount; i++)
            {
                _stars[i].gameObject.SetActive(true);
            }

            _receivedMark.gameObject.SetActive(data.IsReceived);

            for (int i = 0; i < _receivedItems.Count; i++)
            {
                // Unreceived items are set back to white.
                _receivedItems[i].color = data.IsReceived ? _receivedColor : Color.white;
            }

            _key.gameObject.SetActive(data.IsKeyReceived);
            _rewardAmountText.text = data.RewardCount.ToString();
        }
    }
}
