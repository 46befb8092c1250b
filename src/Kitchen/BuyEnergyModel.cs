/*
 * Model of the energy purchase window. The refill price is computed on each read from the user's
 * missing energy and the soft energy unit price in the user's energy sets. A refill is paid with
 * money: the local server record and the user model are both debited and credited. Other pack ids
 * are bought for real money through the purchases manager, with the purchase id looked up in the
 * energy payments. After a refill the window either closes, when closeWin is set, or raises
 * OnChanged so the presenter refreshes the numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using app;
using Engine;
using Models;
using Purchases;
using Social;
using utils;
using Xmls;

namespace Kitchen
{
    public class BuyEnergyModel : IBuyEnergyModel
    {
        private readonly IUIManager _uiManager;
        private readonly IPurchasesManager _purchasesManager;
        private readonly PaymentsXmlWrapper _paymentsXml;
        private readonly ISocialManager _socialManager;
        private readonly IMUser _user;

        public Action<string, object, object> OnChanged { get; set; }

        // set by callers that wait for energy (start level): the window closes once energy is bought
        public bool closeWin { get; set; }

        public BuyEnergyModel(IUIManager uiManager, IPurchasesManager purchasesManager, PaymentsXmlWrapper paymentsXml, ISocialManager socialManager, IMUser user)
        {
            _uiManager = uiManager;
            _purchasesManager = purchasesManager;
            _paymentsXml = paymentsXml;
            _socialManager = socialManager;
            _user = user;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close(true);
        }

        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, isCanceled);
        }

        /// <summary>
        /// Missing energy, clamped at zero. For example, max 30 and energy 22 give 8; at a unit
        /// price of 1.5 the refill costs Ceiling(12.0) = 12, and at 1.3 it costs Ceiling(10.4) =
        /// 11.
        /// </summary>
        private int need => Math.Max(0, _user.maxEnergy - _user.energy);

        // the money a refill to full energy costs: the soft energy price per unit, rounded up
        private int price => (int)Math.Ceiling(need * (double)_user.energySets["soft"][ItemIds.ENERGY]["price"]);

        public string needEnergy => need.ToString();

        public string priceEnergy => price.ToString();

        // the energy packs sold for real money, as the server lists them
        public List<string> idSet => _user.energySets["hard"].Keys.ToList();

        public XmlNode itemData(int id)
        {
            // Returns null when no energy-type payment has this id; the presenter drops such
            // entries.
            return _paymentsXml.getPayments().Find(x => x.attrAsInt("id") == id && x.attrAsString("type") == "energy");
        }

        public void onBuy(int id)
        {
            // Any id other than MAX_ENERGY is a real-money pack, bought by its purchase id.
            if (id != BuyEnergyItemIds.MAX_ENERGY)
            {
                _purchasesManager.Buy(itemData(id).attrAsString("purchase_id"));
                return;
            }
            // The price is recomputed here, so it matches the energy missing at the moment of the
            // click.
            if (_user.money < price)
            {
                Game.instance.showNoValuteAlert(false);
                return;
            }
            // The local server record and the in-memory user are changed separately; both pairs of
            // updates must stay together or the two drift apart.
            Server.LocalServer.instance.user.decMoney(price);
            Server.LocalServer.instance.user.addEnergy(need);
            _user.money -= price;
            _user.energy += need;
            if (closeWin)
            {
                close(false);
                return;
            }
            OnChanged.safeCall("energy");
        }

        public void onAskFriends()
        {
            // With at least one app friend the friend list opens to ask for energy; a null or
            // empty list opens the invite window instead.
            if (_user.appFriends != null && _user.appFriends.Count > 0)
            {
                _uiManager.showWindow(typeof(TAllFriendsListWindow), -1, null, true).setData("energy", ItemIds.ASK_ENERGY);
            }
            else
            {
                _uiManager.showWindow(typeof(FbInviteFriendsWindow));
            }
        }

        public void fbLogin()
        {
            // The view refreshes after the login attempt whatever its outcome.
            _socialManager.login(success => OnChanged.safeCall("energy"));
        }
    }
}
