/*
 * Contract of the game object: server time, product and dish recipe tables keyed by string, and
 * entry points that start a level, the shop or the world map, with afterLocID falling back to -1
 * when no location is passed.
 */
using kitchenLib;
using mapLib;
using System.Collections.Generic;
using System.Xml;
using Zenject;
using static app.Game;

namespace app
{
	public interface IGame
	{
		void start();
		int serverTime { get; }

        Dictionary<string, XmlNode> products { get; }
		Dictionary<string, DishXmlData> dishesRecipes { get; }

		void startGame(TMap map, TLocation location);
        void startShop(int afterLocID = -1);
        void startWorldMap();
        void showNoValuteAlert(bool valuteIsGold = true);
        void initPlayerLocationItems();
    }
}
