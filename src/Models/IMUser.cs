/*
 * Describes the player model that the game reads and changes: currencies, energy, level and floor
 * progress, friends' requests and gifts, offers, tasks, tournament data and bank timers. Many
 * social and offer fields are raw JsonData or lists of JsonData, so their shape depends on
 * whatever fills them, such as init(JsonData) and update(JsonData). Methods such as updateLevel,
 * openNextLevel and the updateTask overloads change the model after play. The interface extends
 * the engine's IObservable.
 */
using System;
using System.Collections.Generic;

using Engine;
using kitchenLib;
using LitJson;
using utils;


namespace Models
{
    public interface IMUser : IObservable
    {
        int level { get; }
        int genderInt { get; }
        int age { get; }

        string imageUrl { get; }

        int unlockCount { get; }
        int maxOpenLevelId { get; }
        
        /// <summary>
        /// map is settable, unlike items, which exposes only a getter.
        /// </summary>
        MMap map { get; set; }

        MItems items { get; }

        int unlockBlockLevel { get; }

        /// <summary>
        /// The current level, the last played level and the floor are settable, so callers can move
        /// the player's position without a separate method.
        /// </summary>
        int currentLevelId { get; set; }
        int lastPlayedLevelId { get; set; }
        int currentFloor { get; set; }

        int money { get; set; }

        int spentMoneyByLevel { get; set; }

        int gold { get; set; }

        int starKeys { get; set; }

        int energy { get; set; }
        int maxEnergy { get; set; }

        int heartBlastTournament { get; set; }

        bool isFbRewardCanBeReceived { get; }

        int maxLevelCount { get; }
        int premiumRequestCount { get; }

        /// <summary>
        /// Three settable counters for asking for premium items; the interface does not relate
        /// them, so keep any rule between them in the implementation.
        /// </summary>
        int maxAskPremiumItems { get; set; }
        int currentAskPremiumItems { get; set; }
        int haveAsksPremiumItems { get; set; }

        bool needSendName { get; }
        string firstname { get; }
        string bigImageUrl { get; }

        JsonData viralQuestInfo { get; set; }
        JsonData energySets { get; set; }
        JsonData tutorialState { get; set; }

        List<JsonData> friendsWhomISentPremiumRequest { get; set; }

        List<JsonData> gifts { get; set; }
        List<JsonData> notifyMessages { get; set; }
        List<JsonData> unlocksAskers { get; set; }
        List<JsonData> unlocksHelpers { get; set; }

        List<JsonData> friendsWhoAreAskingForEnergy { get; set; }
        List<JsonData> friendsWhoHaveHelpedMe { get; set; }
        List<JsonData> friendsWhomISentEnergyRequest { get; set; }
        List<JsonData> friendsWhoAreAskingForPremium { get; set; }
        List<JsonData> friendsWhoHaveHelpedMePremium { get; set; }
        List<JsonData> sendGift { get; set; }
        List<BaseUser> appFriends { get; set; }
        List<BaseUser> noAppFriendsOnline { get; set; }

        List<Task> tasks { get; }
        List<Task> completeTask { get; set; }
        List<JsonData> firstOffer { get; }
        JsonData actions { get; }
        JsonData secondOffer { get; }
        JsonData beginnersKitOffer { get; set; }
        JsonData goodBeginnerSetOffer { get; set; }
        JsonData superBeginnerSetOffer { get; set; }
        JsonData startLvlOffer { get; set; }

        JsonData activeActionsList { get; set; }
        JsonData[] appPlayersTourney { get; set; }
        JsonData appUserTourney { get; set; }
        int secondsToUpdate { get; set; }
        bool showUpdateWin { get; }

        JsonData dailyBonusData { get; }
        bool openFirstOffer { get; }
        bool openForPayers { get; }
        JsonData offerAfterLose { get; }
        JsonData offerAfterLoseActive { get; set; }
        JsonData inActiveOffers { get; set; }

        int needShowBDWin { get; set; }
        int unlimitedEnergyTime { get; set; }
        int energyTime { get; set; }
        List<JsonData> listOfferFB { get; set; }
        int activeOfferFB { get; set; }
        int countMessages { get; }
        string birthday { get; }

        JsonData[] unlocks { get; set; }

        /// <summary>
        /// hero is unsigned, unlike the other int counters, so it cannot hold a negative value.
        /// </summary>
        uint hero { get; set; }

        /// <summary>
        /// isChestReceived and setChestReceived form a query-and-mark pair keyed by an int chest
        /// id.
        /// </summary>
        bool isChestReceived(int id);
        void setChestReceived(int id);

        string serverBirthDay { get; set; }

        int getStars();
        int getChestId();

        /// <summary>
        /// init takes a single result object, while initialization takes friend data plus optional
        /// map progress that defaults to null.
        /// </summary>
        void init(JsonData result);
        int energyAddTime { get; }
        int errorEnergyTime { get; set; }
        bool stopPEPack { get; set; }
        int tournamentGameCounter { get; set; }
        Kitchen.BankNPayOfferModel nPayOfferModel { get; set; }

        utils.TimerUpdateHelper bankTimer { get; set; }
        float bankFactor { get; set; }
        int bankFactorTime { get; set; }
        JsonData offerBuyAgain { get; set; }

        void updateMessages();
        Dictionary<Type, object> checkCurrentFBOffer();
        void initialization(JsonData friendData, JsonData mapProgres=null);

        /// <summary>
        /// The location id is a string here, while level ids elsewhere in this interface are ints;
        /// isBonus defaults to false.
        /// </summary>
        int getLocationScore(string locId, bool isBonus = false);

        /// <summary>
        /// getBonusLevelData and openBonusLevel both return BaseUser.MapProgressData for an int id.
        /// </summary>
        BaseUser.MapProgressData getBonusLevelData(int id);
        void update(JsonData serverObj);
        void openUnlock();
        int getChiefHelpState(int characterID, int levelID);
        void updateViralQuestProgress();
        void updateChestProgress();
        void updateTasksProgress();
        void updateItemsProgress();
        /// <summary>
        /// There are four updateTask overloads: this one takes an optional progress object and
        /// returns a string, and the others take a TaskType or a Task with a progress value, where
        /// add defaults to false.
        /// </summary>
        string updateTask(TKitchen.Progress progress=null);
        void updateTask(TaskType type, int progress, bool add = false);
        void updateTask(Task task, int progress);
        void updateTask(TaskType type, string needId, int progress, bool add = false);
        /// <summary>
        /// Takes the finished location and its gold, stars, win count, attempts and gold flag; the
        /// adjacent int parameters mean a misordered call still compiles.
        /// </summary>
        void updateLevel(MLocation location, int currentLevelGold, int currentLevelStars, int winCount, int attemptsCount, bool isGold);
        void updateBonusLevel(MLocation location, int currentLevelGold, int currentLevelStars);
        void updateServerTaskData();
        void updateCompletedTaskList();
        BaseUser getAppFriend(string id);
        BaseUser.MapProgressData openBonusLevel(int id);
        void openPost();
        void updateBeginnerOffer(JsonData obj);

        bool isPayer { get; set; }
        bool isOneTimeOfferActive(string offerId);
        List<FriendListData> getFriendsDataForChallenge(string levelID);
        bool WinLastLevel { get; set; }
        Task LastCompletedTask { get; set; }
        /// <summary>
        /// Every numeric parameter defaults to -1 except attempts, which defaults to 0, and isgold
        /// defaults to false, so callers can pass only the leading values they have.
        /// </summary>
        void openNextLevel(int levelGold = -1, int levelStars = -1, int winCount = -1, int id = -1, int attempts = 0, bool isgold = false);

        List<Animations.RewardAnimationStruct> RewardAnimations { get; }
        /// <summary>
        /// remove defaults to false, so a call with only a reward takes the non-removing path.
        /// </summary>
        void UpdateRewardAnimations(Animations.RewardAnimationStruct reward, bool remove = false);
    }
}
