/*
 * Declares the stored user record that sits behind a JsonData userObject. It provides getters and
 * setters, along with add and decrement methods, for energy, money, keys and gold, and it also
 * covers daily bonus counters, lottery and tournament resources, active actions, the viral quest,
 * unlock levels and tutorial state.
 */
using LitJson;
using kitchenLib;

namespace Server
{
	public interface ISUser
    {
		JsonData userObject { get; set; }

        void addProductsForNewest(int openLevel);

        void updateEnergy();

        void decEnergy(int value);

        void decMoney(int value);

        void decKeys(int value);

        void decGold(int value);

        void addGold(int value);

        void addMoney(int value);

        /// <summary>
        /// Unlike the other add methods, this takes an XML bonus node instead of an int.
        /// </summary>
        void addBonus(System.Xml.XmlNode bonus);
        void addEnergy(int value);

		void addLotteryTokens(int value);

        int getEnergy();

        int getMoney();
        
        int getKeys();

        int getGold();

        void setGold(int value);

        void setMoney(int value);

        void setKeys(int value);

        void setEnergy(int energy);

        void setEnergyTime(int energyTime);

        int getEnergyTime();

        void setDailyCounter(int d);

        void setDailyReceive(int dr);

        void setDailyReceiveDate(int r);

        int getDailyReceive();

        int getDailyReceiveDate();

        int getDailyCounter();

        /// <summary>
        /// getInfinityEnegryTime and addInfinityEnegryTime read and increase the same value under
        /// that spelling.
        /// </summary>
        int getInfinityEnegryTime();

        int getLastTime();

        void setLastTime(int lastTime);

        JsonData getActiveActionData();
        JsonData getActiveActions();

        void setViralQuest(JsonData a);
        void setActiveActions(JsonData a);
        void addTournamentResource(int value);
        JsonData getViralQuest();

        int getMaxEnergy();

        void setMaxEnergy(int energy);

        /// <summary>
        /// Returns object while setUnlockLevels takes JsonData, so readers must cast the result.
        /// </summary>
        object getUnlockLevels();

        void setUnlockLevels(JsonData data);

        void updateTutorialNew(JsonData updated);

        void addInfinityEnegryTime(int count);

        /// <summary>
        /// A settable flag recording whether the last level was started with infinite energy.
        /// </summary>
        bool lastLevelWasStartedWithInfiniteEnergy { get; set; }

        void save();
    }
}
