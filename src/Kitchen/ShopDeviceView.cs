/*
 * Shows one shop device row and reports clicks on it with the item it last received. setData fills
 * the texts from the item. ItemPressed passes that stored item to whoever set OnClick, and
 * ShopView sets OnClick to its own handler.
 */
using System;
using app;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    // a device in the shop: its name, upgrade level and the price of its next upgrade
    public class ShopDeviceView : MonoBehaviour
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _level;
        [SerializeField]
        private Text _price;

        public Action<ShopItem> OnClick;
        private ShopItem _item;

        public void setData(ShopItem item)
        {
            _item = item;
            _name.text = Game.instance.getText("ITEMS_PROD_ID_" + item.id);
            // Shows the level as, for example, 2/5 for level 2 of 5.
            _level.text = item.level + "/" + item.maxLevel;
            // A device at its last level shows the localized max-level text instead of a price.
            // Otherwise, gold 100 with money 5 shows "100 + 5", and money 0 shows "100".
            _price.text = item.isMax ? Game.instance.getText("SHOP_MAX_LEVEL") : item.price;
        }
    
        public void ItemPressed()
        {
            // A row with no handler set ignores presses.
            if (OnClick != null)
            {
                OnClick(_item);
            }
        }
    }
}
