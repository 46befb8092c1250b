/*
 * Sets up the shop screen on the kitchen view and tracks the shop devices placed on it. setClips
 * must supply the view before init. init registers the static instance, hides gameplay panels and
 * items, builds a private copy of the location XML and creates a sale panel. Pressing a device
 * opens a buy window or a limit window. A confirmed buy, or a sale purchase reported by
 * TSalePanel, frees the current device and places replacements through updateShop. free releases
 * every saved device, clears the instance and drops new-item marks that were already shown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using app;
using Engine;
using Kitchen;
using kitchenLib;
using mapLib;
using Models;
using UnityEngine;
using utils;
using Xmls;
using Zenject;

namespace shop {
    public class TNewShop {
        private readonly DiContainer _container;
        private readonly ILog _log;
        private readonly ILibrary _library;
        private readonly IMUser _user;
        private readonly GameXmlWrapper _gameXML;
        private readonly IUnlocksAll _unlocksAll;
        private readonly IUIManager _uiManager;

        /// <summary>
        /// Static handle that TSalePanel calls after a sale purchase; init sets it and free clears
        /// it.
        /// </summary>
        public static TNewShop instance = null;

        public XmlNode locXML;

        public MainGameView clip;

        /// <summary>
        /// Item id that saveItem refuses and updateShop does not place.
        /// </summary>
        private const int _IGNORE_ID = 20000;

        private List<itemsLib.TItem> _itemsList = new List<itemsLib.TItem>();

        private List<ShopItemInfo> items;

        private TShopDevice _currentShopItem;

        private GameObject _salePanel;

        private int _afterLocID = -1;

        public TNewShop(DiContainer container) {
            _container = container;
            _log = _container.Resolve<ILog>();
            _library = _container.Resolve<ILibrary>();
            _user = _container.Resolve<IMUser>();
            _gameXML = _container.Resolve<GameXmlWrapper>();
            _unlocksAll = _container.Resolve<IUnlocksAll>();
            _uiManager = _container.Resolve<IUIManager>();
        }

        public void setClips(MainGameView view) {
            clip = view;
        }

        public void init(int afterLocID = -1) {
            _afterLocID = afterLocID;
            instance = this;

            int needLocationID = ShopHelper.checkNeedKitchen(_gameXML, _user.currentLevelId);
            clip.pauseButton.SetActive(false);
            clip.boostersPanel.SetActive(false);
            clip.gamePanels.gameObject.SetActive(false);

            // Cloned so the nodes appended below do not alter the game's shared location data.
            locXML = app.Game.instance.getLocation(_user.currentLevelId.ToString(), false).Clone();
            _log.log("SHOP LEVEL: " + _user.currentLevelId);
            XmlDataAdapter.AppendExternalChild(locXML, XmlDataAdapter.nodeFromText("<items/>"));

            // Every item view except the one named "flower_mc" starts hidden.
            for (int i = 0; i < clip.itemsCount(); i++) {
                ItemView item = clip.GetItem(i);
                if (item.name != "flower_mc") {
                    item.gameObject.SetActive(false);
                }
            }

            if (locXML["special"] != null) {
                XmlNode specialItems = locXML["special"].Clone();
                // Walks backwards because AppendChild moves each node out of specialItems into the
                // items node, shrinking the list being iterated. Only nodes whose user item is
                // technic are moved.
                for (int i = specialItems.ChildNodes.Count - 1; i >= 0; i--) {
                    XmlNode node = specialItems.ChildNodes[i];
                    if (_user.items.find(XmlDataAdapter.attrAsInt(node, "id")).isTechnic) {
                        locXML["items"].AppendChild(node);

                    }
                }
            }

            MItem item1 = _user.items.find(ItemIds.THREE_ITEM_CARRY);

            if (item1.count <= 0) {
                int levelStart = item1.xml.LevelStart;
                int curLevel = _user.level;
            }

            Transform clipSaleTransform = _library.createMovieClip("salePanel");
            _salePanel = clipSaleTransform.gameObject;
            _salePanel.transform.localScale = Vector3.one;

            // The sale panel receives, as a string, the id that checkNeedKitchen returns for the
            // current level.
            _salePanel.GetComponent<TSalePanel>().setData(needLocationID.ToString());

            listForBuy();
            createItemsInShop();
        }

        private void createItemsInShop() {
        }

        /// <summary>
        /// Duplicates by itemId are skipped unless forceAdd is set. For example, a double item
        /// saves two devices with the same id, the second one with forceAdd.
        /// </summary>
        private void saveItem(itemsLib.TItem item, bool forceAdd = false) {
            if (item.itemId == _IGNORE_ID) {
                return;
            }

            if (!forceAdd) {
                for (int i = 0; i < _itemsList.Count; i++) {
                    if (_itemsList[i].itemId == item.itemId) return;
                }
            }
            _itemsList.Add(item);
        }

        private void listForBuy() {

        }

        private void pressItem(object e = null) {
            if (e == null) {
                return;
            }

            // The cast assumes the pressed object is a TShopDevice; select is cleared before
            // either window opens.
            TShopDevice device = (TShopDevice) e;
            device.select = false;
            if (checkMaxItem(device)) {
                // The buy window's callback runs later, so _currentShopItem, set just after the
                // window opens, is the device freed when "RESULT_BUY" arrives.
                _uiManager.showWindow(typeof(TBuyInShop), -1, (sender, result) => {
                    BuyInShopModel.Result buyResult = (BuyInShopModel.Result) result;
                    if (buyResult.type == "RESULT_BUY") {
                        comleteBuiyng(buyResult.item.code);
                    }
                }, true).setData(new object[] {
                    device.itemId
                });
                _currentShopItem = device;
            }
            else {
                _uiManager.showWindow(typeof(TMaxItemWindow), -1, null, true).setData(new object[] {
                    device
                });
            }
        }

        /// <summary>
        /// Needs _currentShopItem to be set; that device is freed before updateShop places the
        /// bought item's device or devices.
        /// </summary>
        private void comleteBuiyng(int itemId) {
            listForBuy();
            _currentShopItem.free();
            updateShop(itemId);
        }

        private void updateShop(int itemId) {
            MItem item = _user.items.find(itemId);
            // THREE_ITEM_CARRY purchases return without placing a device.
            if (item.code == ItemIds.THREE_ITEM_CARRY) return;
            if (item.isDouble) {
                _currentShopItem = newTShopDevice(item.code, item.type, items, clip, pressItem);
                saveItem(_currentShopItem);
                _currentShopItem = newTShopDevice(item.code, item.type, items, clip, pressItem);
                saveItem(_currentShopItem, true);
            }
            else if (item.code != _IGNORE_ID) {
                _currentShopItem = newTShopDevice(item.code, item.type, items, clip, pressItem);
                saveItem(_currentShopItem);
            }
        }

        /// <summary>
        /// Devices are resolved from the container and initialised here; each finds its view in
        /// clipKitchen by id.
        /// </summary>
        private TShopDevice newTShopDevice(int id, int type, List<ShopItemInfo> itemsForBuying, MainGameView clipKitchen = null, Action<object> onPress = null) {
            TShopDevice item = _container.Resolve<TShopDevice>();
            item.init(id, type, itemsForBuying, clipKitchen, onPress);
            return item;
        }

        private bool checkMaxItem(TShopDevice value) {
            return false;
        }

        private void addItems(XmlNode parentXML, List<XmlNode> itemsXMLList) {

        }

        public void free() {
            for (int i = 0; i < _itemsList.Count; i++) {
                itemsLib.TItem item = _itemsList[i];
                if (item != null) {
                    item.free();
                }
            }
            _itemsList.Clear();
            checkDontShowedNewItem();
            instance = null;
        }

        /// <summary>
        /// Removes each value found in both lists once from each list. For example, new_item [A, B]
        /// with saved [B] leaves new_item [A] and saved empty. i is stepped back after a removal so
        /// the element shifted into slot i is checked too.
        /// </summary>
        private void checkDontShowedNewItem() {
            for (int i = 0; i < NewTechnicsWindow.new_item.Count; i++) {
                for (int j = 0; j < TShopDevice.saveShowedNewItem.Count; j++) {
                    if (NewTechnicsWindow.new_item[i] == TShopDevice.saveShowedNewItem[j]) {
                        NewTechnicsWindow.new_item.RemoveAt(i);
                        TShopDevice.saveShowedNewItem.RemoveAt(j);
                        i--;
                        break;
                    }
                }
            }
        }

        public void buySaleItem(int id) {
            MItem dataItem = _user.items.find(id);
            bool isAvailable = false;

            for (int i = 0; i < _itemsList.Count; i++) {
            }

            if (!isAvailable) {
                return;
            }

            // The first saved device whose type matches the sale item's type becomes the one
            // replaced by comleteBuiyng.
            for (int i = 0; i < _itemsList.Count; i++) {
                itemsLib.TItem item = _itemsList[i];
                if (item != null) {
                    TShopDevice shopDevice = item as TShopDevice;
                    if (shopDevice.type == dataItem.type) {
                        _currentShopItem = shopDevice;
                        break;
                    }
                }
            }
            comleteBuiyng(id);
        }
    }
}
