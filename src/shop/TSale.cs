/*
 * Fetches the current location's shop sale from the server and shows it on a panel, either as the
 * item with its prices and remaining count or as a sold state. Server replies are cached in the
 * static shopSalesObject. A buy first checks local money and then asks the server. On success it
 * increments the item count, deducts the price locally and on the local server, and has
 * TNewShop.instance place the item; each purchase reply also raises OnChanged.
 */
using System;
using Engine;
using Kitchen;
using LitJson;
using Models;
using Social;
using sound;
using utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace shop {
    /// <summary>
    /// Id and type pair; TShopDevice compares entries against its own id and type.
    /// </summary>
    public class ShopItemInfo {
        public int id;
        public int type;
    }

    //Нужен для показа плашки в магазине
    public class TSalePanel : MonoBehaviour, IObservable {

            /// <summary>
            /// Filled by Zenject field injection, so setData must run after the panel has been
            /// injected.
            /// </summary>
            [Inject] private readonly ILog _log;
            [Inject] private readonly app.ILibrary _library;
            [Inject] private readonly Net.IServerFacade _serverFacade;
            [Inject] private readonly ISocialManager _socialManager;
            [Inject] private readonly TSounds _tSounds;

        [SerializeField] private Button _buyBtn;
        [SerializeField] private Image _undefinedImage;
        [SerializeField] private Image _itemImage;
        [SerializeField] private Text _priceText;
        [SerializeField] private Text _oldPriceText;
        [SerializeField] private Text _counterText;
        [SerializeField] private Text _boughtText;
        [SerializeField] private GameObject _bought;
        [SerializeField] private GameObject _oldPrice;
        [SerializeField] private GameObject _counter;
        [SerializeField] private Material _defaultImageColor;
        [SerializeField] private Material _grayImageColor;

            public System.Action<string, object, object> OnChanged { get; set; }

            /// <summary>
            /// Static, so the last sales data received is shared by every panel and reused when a
            /// later reply has no "ss" entry.
            /// </summary>
            public static JsonData shopSalesObject = new JsonData();

            private string _locationId;
            private JsonData _serverObject;

            private MItem _itemM;

        /// <summary>
        /// Shows the placeholder first; when the player is not logged in, no request is made and
        /// the placeholder stays.
        /// </summary>
        public void setData(string locationId) {
            _locationId = locationId;
            showEmpty();
            if (!_socialManager.isLoggedIn) {
                return;
            }
            _serverFacade.getShopSale(showSaleItem, onServerError);
        }

        private void showSaleItem(object serverObject = null) {
            JsonData data = (JsonData) serverObject;
            if (JsonDataAdapter.hasOwnProperty(data, "ss")) {
                shopSalesObject = data["ss"];
            }

            // A location missing from the cache yields an empty object, which fails the "i" check
            // and leaves the placeholder shown.
            _serverObject = JsonDataAdapter.hasOwnProperty(shopSalesObject, _locationId) ? shopSalesObject[_locationId] : new JsonData();
            if (_serverObject == null || !JsonDataAdapter.hasOwnProperty(_serverObject, "i")) {
                return;
            }

            showEmpty(true);
            // "i" is parsed as the item id, and "op", "p" and "a" fill the old price, price and
            // counter labels. "a" replaces %COUNT% in the ITEMS_LEFT text, so 3 puts 3 in its
            // place.
            _itemM = app.Game.instance.user.items.find(Int32.Parse(_serverObject["i"].ToString()));
            _itemImage.material = _defaultImageColor;
            _bought.SetActive(false);
            _oldPriceText.text = _serverObject["op"].ToString();
            _counterText.text = app.Game.instance.getText("ITEMS_LEFT").Replace("%COUNT%", _serverObject["a"].ToString());
            _priceText.text = _serverObject["p"].ToString();
            // Both checks can run; when "b" is true and "a" is 0 or less, the second call leaves
            // the SOLD text showing.
            if (Boolean.Parse(_serverObject["b"].ToString())) {
                showDisable(true);
            }

            if (Int32.Parse(_serverObject["a"].ToString()) <= 0) {
                showDisable(false);
            }
        }

        /// <summary>
        /// With hide false, only the placeholder image is shown. With true, the placeholder is
        /// hidden and the item, bought mark, old price, counter and buy button are shown.
        /// </summary>
        private void showEmpty(bool hide = false) {
            _undefinedImage.gameObject.SetActive(!hide);
            _itemImage.gameObject.SetActive(hide);
            _bought.SetActive(hide);
            _oldPrice.SetActive(hide);
            _counter.SetActive(hide);
            _buyBtn.gameObject.SetActive(hide);
        }

        private void showDisable(bool boughtSuccessful = false) {
            _bought.SetActive(true);
            _boughtText.text = boughtSuccessful ? app.Game.instance.getText("OFFER_SOLD_OUT") : app.Game.instance.getText("SOLD");
            _oldPrice.SetActive(false);
            _counter.SetActive(false);
            _buyBtn.gameObject.SetActive(false);
            _itemImage.material = _grayImageColor;
        }

        public void onBuyButton() {
            if (app.Game.instance.user.money < Int32.Parse(_serverObject["p"].ToString())) {
                app.Game.instance.showNoValuteAlert(false);
                return;
            }

            _serverFacade.buySaleItem(onCheckAvailable, onServerError, _locationId);
        }

        private void onCheckAvailable(object serverObject = null) {
            JsonData data = (JsonData) serverObject;
            // The cache is updated to match the outcome, with "b" set true on success and "a" set
            // to 0 otherwise, so a panel rebuilt from it shows the same sold state.
            if (JsonDataAdapter.hasOwnProperty(data, "status") && Boolean.Parse(data["status"].ToString())) {
                showDisable(true);
                itemBuyComplete();
                shopSalesObject[_locationId]["b"] = true;
            }
            else {
                showDisable(false);
                shopSalesObject[_locationId]["a"] = 0;
            }

            WindowModelHelper.safeCall(OnChanged, "CHECK_SHOP_BUTTON_ANIMATION");
        }

        private void onServerError(object serverObject = null) {
        }

        /// <summary>
        /// Calls TNewShop.instance without a check, so the shop must be initialised and not yet
        /// freed.
        /// </summary>
        protected void itemBuyComplete() {
            _itemM.count++;
            int price = Int32.Parse(_serverObject["p"].ToString());
            app.Game.instance.user.money -= price;
            Server.LocalServer.instance.user.decMoney(price);
            _tSounds.PlaySound("audioSwf_snd_buy", 0, false, 1f);
            showDisable(true);
            TNewShop.instance.buySaleItem(Int32.Parse(_serverObject["i"].ToString()));
        }
    }
}
