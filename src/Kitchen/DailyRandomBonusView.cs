/*
 * Displays the random reward and reports the share or take button to the presenter as a bool.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    public class DailyRandomBonusView : MonoBehaviour, IWindowView
    {
        [SerializeField] private Image _rewardImage;

        [SerializeField] private Text _rewardCount;

        [SerializeField] private Text _descriptionText;

        private IDailyRandomBonusPresenter _presenter;
        
        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IDailyRandomBonusPresenter)presenter;
        }

        public void SetRewardView(RandomBonusItemData randomRewardData)
        {
            _rewardImage.sprite = randomRewardData.DayItemSprite;

            // Money shows the raw count and hides the description. UnlimEnergy shows whole minutes
            // with the description; by integer division 3600 becomes "60" and 90 becomes "1".
            // Other types leave the count and description as they were.
            switch (randomRewardData.DayItemType)
            {
                case RandomBonusItemType.Money:
                    _rewardCount.text = randomRewardData.DayItemCount.ToString();
                    _descriptionText.enabled = false;
                    break;

                case RandomBonusItemType.UnlimEnergy:
                    _rewardCount.text = (randomRewardData.DayItemCount / 60).ToString(); //Minutes Count
                    _descriptionText.enabled = true;
                    break;
            }
        }

        public void OnShareButtonClick()
        {
            _presenter.closePressed(true);
        }

        public void OnTakeButtonClick()
        {
            _presenter.closePressed(false);
        }
    }
}
