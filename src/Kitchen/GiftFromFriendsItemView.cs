/*
 * Shows a gifted item's icon from the given sprite and sets its count label to empty text.
 */
using UnityEngine;
using UnityEngine.UI;
using Engine;
using Engine.Bindings;

namespace Kitchen
{
    public class GiftFromFriendsItemView : MonoBehaviour
    {

        [SerializeField]
        private Text _itemCountText;

        [SerializeField]
        private Image _itemImage;

        private string _itemImageKey;

        public System.Xml.XmlNode xmlData;

        public void setData(Sprite iconSprite, int count)
        {
            _itemImage.sprite = iconSprite;
            _itemCountText.text = "";
        }
    }
}
