/*
 * Shop item that binds to the kitchen device view found by its id. init activates that view and
 * connects the item to it; free deactivates the view and destroys the upgrade clip if one exists.
 * saveShowedNewItem is a static list that TNewShop compares against NewTechnicsWindow.new_item
 * when the shop is freed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using app;
using Kitchen;
using LitJson;
using Models;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace shop {
    public class TShopDevice : itemsLib.TItem {
        public ItemDeviceView clip { get; private set; }

        public int type { get; private set; }

        private List<ShopItemInfo> _itemsForBuying;

        private int _id;

        private Transform _upgradeClip;

        public static List<XmlNode> saveShowedNewItem = new List<XmlNode>();

        public void init(int id, int type, List<ShopItemInfo> itemsForBuying, MainGameView clipKitchen = null, Action<object> onPress = null) {
            // Base init runs first. clip is null when no view with this id exists or the found
            // view is not an ItemDeviceView, and in that case nothing is shown.
            base.init(id, clipKitchen, onPress);
            _itemsForBuying = itemsForBuying;
            _id = id;
            this.type = type;

            clip = clipKitchen != null ? clipKitchen.findDevice(id) as ItemDeviceView : null;

            if (clip != null) {
                clip.gameObject.SetActive(true);
                clip.Connect(this);
            }
        }

        public override void free() {
            if (clip != null) {
                clip.gameObject.SetActive(false);
            }

            if (_upgradeClip != null) {
                UnityEngine.Object.Destroy(_upgradeClip.gameObject);
            }
        }

        protected override void OnSelect(bool selected) {

        }

        private void checkNewItem() {
            for (int i = 0; i < _itemsForBuying.Count; i++) {
                if (_itemsForBuying[i].type == type && _itemsForBuying[i].id >= _id) {
                    if (_upgradeClip == null) {
                    }
                }
            }
        }
    }
}
