/*
 * Runs the purchase flow for one item as coroutines on the injected host. item starts processBuy,
 * which shows a BuyItemWindow and branches on its result type: cancel, buy through the server, or
 * ask friends. A NOT_ENOUGH_MONEY result opens the bank from inside the window callback. After a
 * server reply, the user's items and balance are updated, an analytics purchase event is sent and
 * the buy sound plays, all before the success callback.
 */
using System.Collections;
using app;
using Engine;
using itemsLib;
using Kitchen;
using Models;
using Net;
using Payments;
using Purchases;
using UnityEngine;
using UnityEngine.Purchasing;
using Zenject;

namespace buy
{
    public class Buy
    {
        private readonly ICoroutineHost _coroutineHost;
        private readonly IUIManager _uiManager;
        private readonly ILog _log;
        private readonly IMUser _user;
        private readonly IServerFacade _serverFacade;
        private readonly utils.TSounds _tSounds;
        private readonly IPurchasesManager _aipManager;
        private readonly IPurchaseResponsesManager _aipResponse;


        public Buy(ICoroutineHost coroutineHost, IUIManager uiManager, ILog log, IMUser user, IServerFacade serverFacade, utils.TSounds tSounds, IPurchasesManager aipManager, IPurchaseResponsesManager aipResponse)
        {
            _coroutineHost = coroutineHost;
            _uiManager = uiManager;
            _log = log;
            _user = user;
            _serverFacade = serverFacade;
            _tSounds = tSounds;
            _aipManager = aipManager;
            _aipResponse = aipResponse;
        }

        /// <summary>
        /// success runs only after the server call returns; canceled runs on cancel, on an empty
        /// window result or from the friends windows. buyInLevel and premium go to the window, and
        /// buyInLevel also adds the money spent to the per-level total.
        /// </summary>
        public void item(ItemData needItemData, System.Action success, System.Action canceled = null, bool buyInLevel = false, bool premium = false)
        {
            _coroutineHost.StartCoroutine(processBuy(needItemData, success, canceled, buyInLevel, premium));
        }

        private IEnumerator processBuy(ItemData needItemData, System.Action success, System.Action canceled, bool buyInLevel, bool premium)
        {
            BuyItemModel.Result popupResult = null;
            // popupResult is set only inside this callback; the switch below treats a result that
            // is still null as RESULT_CANCEL.
            yield return _uiManager.showWindow(typeof(BuyItemWindow), -1, (sender, result) =>
            {
                popupResult = result as BuyItemModel.Result;
                if(popupResult != null && popupResult.type == "NOT_ENOUGH_MONEY")
                {
                    _coroutineHost.StartCoroutine(processBuyItem(needItemData, success, canceled, false, buyInLevel, premium));
                }
            }, true).setData(needItemData, buyInLevel, premium);

            // A null result, or one that is not a BuyItemModel.Result, maps to RESULT_CANCEL.
            // NOT_ENOUGH_MONEY has no case here, so neither success nor canceled is called for it.
            switch (popupResult != null ? popupResult.type : "RESULT_CANCEL")
            {
                case "RESULT_CANCEL":
                    if (canceled != null)
                        canceled();
                    break;
                case "BUY":
                case "BUY_PREMIUM":
                    // BUY and BUY_PREMIUM take the same path; which currency is charged is decided
                    // later in itemBuyComplete from the item's money and gold values.
                    yield return _coroutineHost.StartCoroutine(processSuccessBuyItem(needItemData, success, canceled, false, buyInLevel));
                    break;
                case "ASK":
                    yield return _coroutineHost.StartCoroutine(processAskItem(needItemData, success, canceled));
                    break;
            }
        }

        private IEnumerator processBuyItem(ItemData needItemData, System.Action success, System.Action canceled, bool useItem = false, bool buyInLevel = false, bool premium = false)
        {
            // The bank opens only once OnlineChecker invokes this callback; the first argument is
            // 1 when the item costs gold and 0 otherwise.
            OnlineChecker.checkOnline(() =>
            {
                BankModel.show(needItemData.gold > 0 ? 1 : 0, _uiManager, -1, _serverFacade, null);
            });
            yield return null;
        }


        /// <summary>
        /// With app friends present, shows the friend list and calls canceled on RESULT_ASK or
        /// RESULT_CANCEL; without any, shows FbInviteFriendsWindow and calls canceled when it
        /// returns. success is not called on this path.
        /// </summary>
        private IEnumerator processAskItem(ItemData needItemData, System.Action success, System.Action canceled)
        {
            if (Game.instance.user.appFriends != null && Game.instance.user.appFriends.Count > 0)
            {
                _uiManager.showWindow(typeof(TAllFriendsListWindow), -1, (sender, result) =>
                {
                    var popupType = ((TAllFriendsListModel.Result) result).type;
                    if (popupType == "RESULT_ASK" ||
                        popupType == "RESULT_CANCEL")
                    {
                        if (canceled != null)
                            canceled();
                    }
                }, true).setData(needItemData.friendsRequestType, needItemData.id.ToString());
            }
            else
            {
                _uiManager.showWindow(typeof(FbInviteFriendsWindow), -1, (sender, result) => canceled?.Invoke());
            }
            yield return null;
        }

        private IEnumerator processSuccessBuyItem(ItemData needItemData, System.Action success, System.Action canceled, bool useItem = false, bool buyInLevel = false)
        {
            // Waits frame by frame until itemsBuy calls back; the response object is not examined
            // before the purchase is applied locally.
            bool completed = false;
            _serverFacade.itemsBuy(delegate (object res)
            {
                completed = true;
            }, null, needItemData.id.ToString(), useItem);

            while (!completed)
            {
                yield return null;
            }
            itemBuyComplete(needItemData, buyInLevel);

            if (success != null)
            {
                success();
            }
        }

        /// <summary>
        /// Adds needItemData.item to the user's list if it is not already there, then raises its
        /// count by the amount bought: an item holding 2 that is bought in a pack of 3 ends at 5.
        /// </summary>
        private void itemBuyComplete(ItemData needItemData, bool buyInLevel)
        {
            MItem mi = Game.instance.user.items.find(needItemData.id);
            if (needItemData.item != null)
            {
                if (!Game.instance.user.items.items.Contains(needItemData.item))
                {
                    Game.instance.user.items.items.Add(needItemData.item);
                }

                needItemData.item.count += needItemData.count;
            }
            else
            {
                _log.logErrorFormat("unknown item bought: {0}", needItemData.id);
            }

            // Money takes priority: if money is above 0, only money is charged; otherwise gold is
            // subtracted, and a gold of 0 charges nothing but still logs a purchase. Example:
            // money 0 and gold 10 lower the user's gold by 10.
            if (needItemData.money > 0)
            {
                if (buyInLevel)
                {
                    _user.spentMoneyByLevel += needItemData.money;
                }
                _user.money -= needItemData.money;
                // The analytics product name is the text looked up for "ITEMS_PROD_ID_" plus the
                // id, and the category depends on whether the found MItem is technic; mi is used
                // here without a null check.
                analytics.DevToDevController.instance.inAppPurchase(Game.instance.getText("ITEMS_PROD_ID_" + needItemData.id), mi.isTechnic ? "technic" : "booster", needItemData.count, new System.Collections.Generic.Dictionary<string, int>() { { "money", needItemData.money } });
            }
            else if (needItemData.gold >= 0)
            {
                _user.gold -= needItemData.gold;
                analytics.DevToDevController.instance.inAppPurchase(Game.instance.getText("ITEMS_PROD_ID_" + needItemData.id), mi.isTechnic ? "technic" : "booster", needItemData.count, new System.Collections.Generic.Dictionary<string, int>() { { "gold", needItemData.gold } });
            }

            // The buy sound plays even when the item was not recognized.
            _tSounds.PlaySound(sound.SoundConstants.BUY);
        }
    }
}
