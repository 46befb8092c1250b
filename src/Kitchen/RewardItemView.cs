/*
 * Shows one reward: the amount as text and a sprite chosen by reward type. It plays the money
 * pickup sound each time setData runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using utils;

namespace Kitchen
{
    public class RewardItemView : MonoBehaviour
    {
        [SerializeField]
        private Text _counterText;
        [SerializeField]
        private Image _itemImage;
        [SerializeField]
        private Sprite _energySprite;
        [SerializeField]
        private Sprite _goldSprite;
        [SerializeField]
        private Sprite _keysSprite;
        [SerializeField]
        private Sprite _moneySprite;

        [Inject]
        private app.ILibrary _library;
        [Inject]
        private readonly TSounds _tSounds;

        private RewardData _rewardData;

        public RewardData rewardData
        {
            get { return _rewardData; }
        }

        public void setData(RewardData data)
        {
            _rewardData = data;
            _counterText.text = _rewardData.amount.ToString();

            // Energy, Gold, Keys and Money each get their own serialized sprite. Item and any
            // other type keep whatever sprite the image already had, for example from an earlier
            // setData.
            switch (_rewardData.type)
            {
                case RewardData.RewardType.Energy:
                    _itemImage.sprite = _energySprite;
                    break;
                case RewardData.RewardType.Gold:
                    _itemImage.sprite = _goldSprite;
                    break;
                case RewardData.RewardType.Keys:
                    _itemImage.sprite = _keysSprite;
                    break;
                case RewardData.RewardType.Money:
                    _itemImage.sprite = _moneySprite;
                    break;
                case RewardData.RewardType.Item:
                    break;
                default:
                    break;
            }

            // Plays for every reward type, Item included.
            _tSounds.PlaySound(sound.SoundConstants.MONEY_PICKUP);
        }
    }
}
