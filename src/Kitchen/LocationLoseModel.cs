/*
 * Handles the popup shown when a location is lost, which offers to continue for a price or to give
 * up. setData pauses both the kitchen and the game and stores the loss type and price. BuyClick
 * opens the bank when money is short; otherwise it charges the price, resumes play and closes.
 * Close unpauses, records the failure and reports a lose result to the kitchen view before
 * closing.
 */
using System;
using app;
using Net;
using Server;

namespace Kitchen
{
    using Engine;
    using Zenject;
    using Models;
    using kitchenLib;
    using utils;

    public class LocationLoseModel : ILocationLoseModel
    {
        [Inject] private readonly IUIManager _uiManager;
        [Inject] private readonly IServerFacade _serverFacade;

        private LocationType _locationType;
        private int _continuePrice;

        public Action<string, object, object> OnChanged { get; set; }
        
        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            Close();
        }
        
        public void Close()
        {
            var kitchen = TKitchen.instance;
            
            // With no kitchen running nothing happens, and the window stays open.
            if (kitchen == null)
            {
                return;
            }

            var game = Game.instance;

            kitchen.paused = game.paused = false;

            kitchen.locationFailed();
            
            // The lose result carries the current coins, the location's stars and the older star
            // count kept by the kitchen.
            var kitchenResult = new KitchenResult
            {
                type = "RESULT_LOSE",
                loc = kitchen.loc,
                gold = TKitchen.progress.coins,
                stars = kitchen.loc.getStars(),
                oldStarsCount = kitchen._oldCountGold
            };
            kitchen.KitchenView.kitchenFinished(kitchenResult);
            
            _uiManager.closeWindow(this);
        }
        
        public void setData(LocationType type, int price)
        {
            TKitchen.instance.paused = Game.instance.paused = true;
            _locationType = type;
            _continuePrice = price;
        }  
        
        public LocationType GetLocationType()
        {
            return _locationType;
        } 
        
        public int GetPrice()
        {
            return _continuePrice;
        }
        
        public void BuyClick()
        {
            // When money is short, the bank opens only through the online check, and the popup
            // stays open with the game still paused.
            if (Game.instance.user.money < _continuePrice)
            {
                OnlineChecker.checkOnline(
                    () =>
                        BankModel.show(0, _uiManager, -1, _serverFacade), 
                    true
                );
                
                return;
            }

            // The price is subtracted from both the local server user and the game user, which
            // keeps the two balances in step.
            LocalServer.instance.user.decMoney(_continuePrice);
            Game.instance.user.money -= _continuePrice;

            TKitchen.instance.paused = Game.instance.paused = false;
            
            // A clientLeave loss also refills HP to its maximum before play resumes.
            if (_locationType == LocationType.clientLeave)
            {
                TKitchen.instance.SetMaxHP();
            }
            
            _uiManager.closeWindow(this);
        }
    }
}
