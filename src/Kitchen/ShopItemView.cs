/*
 * Shows an upgrade property's value before and after the upgrade. Both images get the same sprite;
 * only the two count texts differ.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    class ShopItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _oldPropertyImage;
        [SerializeField]
        private Image _newPropertyImage;
        [SerializeField]
        private Text _oldPropertyCount;
        [SerializeField]
        private Text _newPropertyCount;

        public void SetData(UpgradeShopItemProperty propData)
        {
            _oldPropertyImage.sprite = propData.UpgradeTypePic;
            _newPropertyImage.sprite = propData.UpgradeTypePic;

            _oldPropertyCount.text = propData.OldPropertyCount.ToString();
            _newPropertyCount.text = propData.NewPropertyCount.ToString();
        }
    }
}
