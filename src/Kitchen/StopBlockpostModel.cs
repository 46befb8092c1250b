using app;
using Engine;
using LitJson;
using mapLib;
using Models;
using Net;
using Server;
using System;
using utils;

namespace Kitchen
{
    // The stop before a locked building: its post opens for star keys (or for the crystals of the missing keys).
    public class StopBlockpostModel : IStopBlockpostModel
    {
        private readonly IUIManager _uiManager;
        private readonly IMUser _user;
        private readonly IServerFacade _serverFacade;
        private readonly IUnlocksAll _unlocksAll;
        private readonly TMapNavigator _mapNavigator;
        private readonly PostFactory _postFactory;
        private int _buildingId;

        public Action<string, object, object> OnChanged { get; set; }

        public Post PostData { get; set; }

        public StopBlockpostModel(IUIManager uiManager, IMUser user, IServerFacade serverFacade, IUnlocksAll unlocksAll, TMapNavigator mapNavigator, PostFactory postFactory)
        {
            _uiManager = uiManager;
            _user = user;
            _serverFacade = serverFacade;
            _unlocksAll = unlocksAll;
            _mapNavigator = mapNavigator;
            _postFactory = postFactory;
        }

        // The post before building N is post N - 1 of game.xml.
        public void setData(int buildingId)
        {
            _buildingId = buildingId;
            int postId = buildingId - 1;
            PostData = _postFactory.Create(postId, XmlDataAdapter.findChild(Game.instance.gameXML["posts"], x => XmlDataAdapter.attrAsInt(x, "id") == postId));
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            _uiManager.closeWindow(this, null);
        }

        public void goToUnfinishedLevels()
        {
            _uiManager.closeWindow(this, null);
            _mapNavigator.currentMapId = _buildingId - 1;
            _uiManager.showWindow(typeof(TransitionScreenWindow), WINDOW_DEPTH.WINDOW_5, null, true).setData("menu", null, null, null);
        }

        public int GetKeysCount()
        {
            return _user.starKeys;
        }

        // The crystals of the missing keys, at the map's key price each.
        public int GetUnlockPrice()
        {
            return Math.Max(0, PostData.GetPrice() - _user.starKeys) * XmlDataAdapter.attrAsInt(_mapNavigator.maps[_buildingId - 1].mapXML, "keyPrice");
        }

        public void UnlockForKeys()
        {
            Game.instance.byePost(PostData, opened =>
            {
                if (!opened)
                {
                    return;
                }
                // The post's unlock gets its places if the player's unlocks have none for it yet (as on reaching its level);
                // every place of the last unlock opens, which unlocks the next building.
                _unlocksAll.checkDataOpensUnlock(XmlDataAdapter.attrAsInt(_unlocksAll.getUnlockXml(PostData.Id), "level") + 1, PostData.Id);
                JsonData last = _user.unlocks[_user.unlocks.Length - 1];
                foreach (string key in last.Keys)
                {
                    for (int i = 0; i < last[key].Count; i++)
                    {
                        last[key][i] = "1";
                    }
                }
                LocalServer.instance.user.setUnlockLevels(externalLib.Json.ToObject(externalLib.Json.ToJson(_user.unlocks)));
                _user.openUnlock();
                _mapNavigator.maps[_buildingId].show();
                _unlocksAll.updateUnlocks(_user.maxOpenLevelId);
                _uiManager.closeWindow(this, null);
            });
        }

        // Without the crystals the bank opens.
        public void UnlockForCrystals()
        {
            int price = GetUnlockPrice();
            if (_user.money < price)
            {
                BankModel.show(0, _uiManager, WINDOW_DEPTH.WINDOW_4, _serverFacade);
                return;
            }
            _user.money -= price;
            LocalServer.instance.user.decMoney(price);
            _user.starKeys = Math.Max(_user.starKeys, PostData.GetPrice());
            UnlockForKeys();
        }
    }
}
