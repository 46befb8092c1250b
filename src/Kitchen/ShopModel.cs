/*
 * Builds the shop's data for the kitchen of the player's current level and sends it to the
 * presenter through OnChanged. InitModule keeps the map id it picked in _mapId. UpdateItem needs
 * that value, so InitModule must run first. Closing, by tap or by the back button, always ends
 * with a KitchenResult of type EXIT. The presenter sets initialized once the view has built its
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Engine;
using kitchenLib;
using Models;
using shop;
using utils;
using Xmls;

namespace Kitchen
{
    public class ShopModel : IShopModel
    {
        private readonly IUIManager _uiManager;
        private readonly IMUser _user;
        private readonly ShopXmlWrapper _shopXml;
        private readonly ItemsXmlWrapper _itemsXml;
        private readonly GameXmlWrapper _gameXml;

        /// <summary>
        /// Set only by InitModule; UpdateItem looks the device up in this location.
        /// </summary>
        private int _mapId;

        public Action<string, object, object> OnChanged { get; set; }

        public bool initialized { get; set; }

        public ShopModel(IUIManager uiManager, IMUser user, ShopXmlWrapper shopXml, ItemsXmlWrapper itemsXml, GameXmlWrapper gameXml)
        {
            _uiManager = uiManager;
            _user = user;
            _shopXml = shopXml;
            _itemsXml = itemsXml;
            _gameXml = gameXml;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            BackPressed();
        }

        // the devices of the kitchen the player is at; a device not yet opened by level has no shop item
        public void InitModule()
        {
            _mapId = ShopHelper.checkNeedKitchen(_gameXml, _user.currentLevelId);
            var items = new Dictionary<int, List<ShopItem>>();
            foreach (XmlNode node in _shopXml.GetItemsByLocation(_mapId))
            {
                int id = node.attrAsInt("id");
                // Every device of the location gets a key. A device whose start level is above the
                // player's level maps to an empty list, and the view then keeps its row hidden.
                items[id] = _itemsXml.GetItem(id).LevelStart <= _user.level ? new List<ShopItem> { ShopItem.create(node, _user) } : new List<ShopItem>();
            }
            // The field name "InitModule" must match the string the presenter checks.
            OnChanged.safeCall("InitModule", null, items);
        }

        public void UpdateItem(int itemId)
        {
            // Builds a new item for the device from the player's current upgrade, so a bought
            // upgrade shows its new level and next price.
            OnChanged.safeCall("UpdateItem", null, ShopItem.create(_shopXml.GetItemsByLocation(_mapId).Find(x => x.attrAsInt("id") == itemId), _user));
        }

        public void BackPressed()
        {
            _uiManager.closeWindow(this, new KitchenResult { type = KitchenResult.EXIT });
        }
    }
}
