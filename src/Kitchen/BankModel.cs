/*
 * Model of the bank window, with currency tabs and a boosters tab. setData picks what the view
 * shows: for tab 0 or 1 it sends the payments of that type that have no file attribute, together
 * with whether the buy-again offer is active, and any higher tab number signals the boosters panel
 * instead. Real-money packs are bought through the purchases manager by purchase id, while
 * boosters are paid with in-game money through the server. OnLessMoney and OnBoosterBuy let the
 * presenter react to a short balance or to a finished booster purchase.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Engine;
using Models;
using Net;
using Purchases;
using utils;
using Xmls;

namespace Kitchen
{
    public partial class BankModel : IBankModel
    {
        // the bank's tabs, as BankModel.show callers number them
        private static readonly string[] TAB_TYPES = { "money", "gold" };

        private readonly IUIManager _uiManager;
        private readonly IPurchasesManager _purchasesManager;
        private readonly PaymentsXmlWrapper _paymentsXml;
        private readonly GameXmlWrapper _gameXml;
        private readonly IServerFacade _serverFacade;
        private readonly IMUser _user;

        public Action<string, object, object> OnChanged { get; set; }
        public Action OnLessMoney { get; set; }
        public Action OnBoosterBuy { get; set; }

        public BankModel(IUIManager uiManager, IPurchasesManager purchasesManager, PaymentsXmlWrapper paymentsXml, GameXmlWrapper gameXml, IServerFacade serverFacade, IMUser user)
        {
            _uiManager = uiManager;
            _purchasesManager = purchasesManager;
            _paymentsXml = paymentsXml;
            _gameXml = gameXml;
            _serverFacade = serverFacade;
            _user = user;
        }

        /// <summary>
        /// The tab number is handed to the opened window's setData, which selects the tab's
        /// content.
        /// </summary>
        public static void show(int tabNum, IUIManager uiManager, int depth, IServerFacade serverFacade, Action<Window, object> callback = null)
        {
            uiManager.showWindow(typeof(TBank), depth, callback).setData(tabNum);
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            // A tap outside closes the bank as canceled, the same result as the close button.
            close(true);
        }

        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, isCanceled);
        }

        public void setData(int tabNum)
        {
            // the boosters tab (2): boosters bought with money (buyBoosterItem)
            if (tabNum >= TAB_TYPES.Length)
            {
                OnChanged.safeCall("boosters");
                return;
            }
            // the currency packs of the tab; offers, actions and chests ("file") are sold elsewhere
            List<XmlNode> items = _paymentsXml.getPayments().FindAll(x => x.attrAsString("type") == TAB_TYPES[tabNum] && !x.hasOwnProperty("file"));
            // The old-value slot carries the buy-again flag and the new-value slot the pack list;
            // BankPresenter reads them in that shape.
            OnChanged.safeCall("payments", TOfferBuyAgain.instance.active, items);
        }

        public void buyItem(XmlNode data)
        {
            _purchasesManager.Buy(data.attrAsString("purchase_id"));
        }

        public void buyBoosterItem(int id)
        {
            XmlNode booster = GetBoosterItem(id);
            int price = booster.attrAsInt("money");
            // The balance is checked before any server call, so a short balance only fires
            // OnLessMoney and nothing is sent.
            if (_user.money < price)
            {
                WindowModelHelper.Call(OnLessMoney);
                return;
            }
            // Count and money change only in the success callback. The count grows by the
            // booster's pack attribute, so pack 3 adds 3 to the item's count, and the price read
            // before the call is what gets debited.
            _serverFacade.itemsBuy(res =>
            {
                _user.items.find(id).count += booster.attrAsInt("pack");
                _user.money -= price;
                WindowModelHelper.Call(OnBoosterBuy);
            }, null, id.ToString());
        }

        public XmlNode GetBoosterItem(int id)
        {
            return _gameXml.getBoosterItem(id);
        }
    }
}
