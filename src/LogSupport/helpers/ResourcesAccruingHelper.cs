/*
 * Applies a server grant to the user: each known key under "d" is parsed as an integer and written
 * both to the game's user model and to the local server's user. Gold, money, energy and
 * unlimited-energy time are added, while max energy and the tournament counter are assigned on the
 * game model. Items under "i" are keyed by item id, with a count "c" added to the existing item.
 * Without "d" only a warning is logged.
 */
using LitJson;
using Models;
using Server;
using UnityEngine;
using utils;

namespace LogSupport.helpers
{
    public static class ResourcesAccruingHelper
    {
        public static void updateUserResources(JsonData data)
        {
            if (JsonDataAdapter.hasOwnProperty(data, "d"))
            {
                var res = data["d"];
                if (JsonDataAdapter.hasOwnProperty(res, "g"))
                {
                    // int.Parse on the value's text throws on a non-integer, which stops the keys
                    // after it from being applied.
                    var resGold = int.Parse(res["g"].ToString());
                    app.Game.instance.user.gold += resGold;
                    LocalServer.instance.user.addGold(resGold);
                }

                if (JsonDataAdapter.hasOwnProperty(res, "m"))
                {
                    var resMoney = int.Parse(res["m"].ToString());
                    app.Game.instance.user.money += resMoney;
                    // Money also advances money-type tasks.
                    app.Game.instance.user.updateTask(TaskType.money, resMoney, true);
                    LocalServer.instance.user.addMoney(resMoney);
                }

                JsonDataAdapter.hasOwnProperty(res, "k");

                if (JsonDataAdapter.hasOwnProperty(res, "e"))
                {
                    var resEnergy = int.Parse(res["e"].ToString());
                    app.Game.instance.user.energy += resEnergy;
                    LocalServer.instance.user.addEnergy(resEnergy);
                }

                if (JsonDataAdapter.hasOwnProperty(res, "ie"))
                {
                    var resInfEnergy = int.Parse(res["ie"].ToString());
                    app.Game.instance.user.unlimitedEnergyTime += resInfEnergy;
                    LocalServer.instance.user.addInfinityEnegryTime(resInfEnergy);
                }

                if (JsonDataAdapter.hasOwnProperty(res, "me"))
                {
                    var resMaxEnergy = int.Parse(res["me"].ToString());
                    // Assigned, not added: a value of 50 sets max energy to 50 whatever it was
                    // before.
                    app.Game.instance.user.maxEnergy = resMaxEnergy;
                    LocalServer.instance.user.setMaxEnergy(resMaxEnergy);
                }
                if (JsonDataAdapter.hasOwnProperty(res, "tr"))
                {
                    var resTournamentCounter = int.Parse(res["tr"].ToString());
                    // Set on the game model, while the local server receives it through
                    // addTournamentResource.
                    app.Game.instance.user.tournamentGameCounter = resTournamentCounter;
                    LocalServer.instance.user.addTournamentResource(resTournamentCounter);
                }

                if (JsonDataAdapter.hasOwnProperty(res, "i"))
                {
                    var item = new SItem();
                    var _items = res["i"];
                    foreach (var key in _items.Keys)
                    {
                        var _item = _items[key];
                        Debug.LogFormat("item id = {0}, qty = {1}", key, _item["c"]);
                        // Each key must be a numeric item id, and the matching item found in the
                        // user's items has the count "c" added to it.
                        var currentItem = app.Game.instance.user.items.find(int.Parse(key));
                        var qty = (int)_item["c"];
                        currentItem.count += qty;
                        item.addItem(key, qty, false);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Wrong user resources adding!");
            }
        }
    }
}
