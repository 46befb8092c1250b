/*
 * Declares the client's calls to the game server. Apart from initialization, updateUrls and
 * setOnlineMode, each method takes a completeHandler that receives the response as an untyped
 * object and an errorHandler that receives a message string, followed by the request's own
 * arguments. Every method returns void, so results arrive only through those callbacks. Ids of
 * levels, items, offers and receivers are mostly strings, while post, task, chest, node and group
 * ids are ints.
 */
using System;
using System.Collections.Generic;

using Engine;
using Engine.Net;

using kitchenLib;
using Models;
using LitJson;

namespace Net
{
    public interface IServerFacade
    {
        /// <summary>
        /// sessionKey defaults to an empty string; the user id, auth key, server url and full-logs
        /// url are required.
        /// </summary>
        void initialization(string userId, string authKey, string serverUrl, string fullLogsUrl, string sessionKey = "");
        /// <summary>
        /// Takes the full-logs url again together with an installs url.
        /// </summary>
        void updateUrls(string fullLogsUrl, string installsUrl);
        void setOnlineMode(bool value);

        void filesVersionsGet(Action<object> completeHandler, Action<string> errorHandler, string deviceID, string uid);

        void flashvarsGet(Action<object> completeHandler, Action<string> errorHandler, string fbId, string offersIds);

        void authorize(Action<object> completeHandler, Action<string> errorHandler, string guid);

        void saveOpenedInterface(Action<object> completeHandler, Action<string> errorHandler, string id);

        /// <summary>
        /// items is a single string, so several item ids have to be packed into one argument by the
        /// caller.
        /// </summary>
        void levelStart(Action<object> completeHandler, Action<string> errorHandler, string levelId, string items, bool isBonus, string gameGUID);

        /// <summary>
        /// Carries the whole level result: gold, pass status, task, bonus flag, stars as a JSON
        /// string and as starsCount, hearts, lottery fish, wins, money reward, map id, attempts and
        /// gold flag. Many of these are adjacent ints or bools, so a misordered call compiles
        /// without error.
        /// </summary>
        void levelComplete(Action<object> completeHandler, Action<string> errorHandler, string levelId, int gold, bool status, string task, bool isBonus,  string jsonWinStars, int heartsCount, int lotteryFish, int winCount, int moneyReward, int starsCount, int mapid, int attempts, bool isGold);

        void itemsUse(Action<object> completeHandler, Action<string> errorHandler, string itemId);

        void friendsGet(Action<object> completeHandler, Action<string> errorHandler, string friendsIds);

        void sendUserNameAndAvatar(Action<object> completeHandler, Action<string> errorHandler, string name, string avatarLink);

        void tutorialUpdate(Action<object> completeHandler, Action<string> errorHandler, string tutorialState);

        void getDailyBonus(Action<object> completeHandler, Action<string> errorHandler);

        void receiveDailyBonus(Action<object> completeHandler, Action<string> errorHandler);

        void levelPass(Action<object> completeHandler, Action<string> errorHandler, string levelId);

        void buyOffer(Action<object> completeHandler, Action<string> errorHandler, string idOffer);

        /// <summary>
        /// useItem defaults to false, so a plain call only buys the item.
        /// </summary>
        void itemsBuy(Action<object> completeHandler, Action<string> errorHandler, string itemId, bool useItem = false);

        void playTimeUpdate(Action<object> completeHandler, Action<string> errorHandler, int playTime);

        void selectHero(Action<object> completeHandler, Action<string> errorHandler, string heroId);

        void postOpen(Action<object> completeHandler, Action<string> errorHandler, int postId);

        void taskRewardGive(Action<object> completeHandler, Action<string> errorHandler, int taskId, int mapId);

        void sendGift(Action<object> completeHandler, Action<string> errorHandler, string gifts);

        /// <summary>
        /// send defaults to false.
        /// </summary>
        void giftGet(Action<object> completeHandler, Action<string> errorHandler, string gifts, bool send = false);

        /// <summary>
        /// Unlock, energy and premium each have a send, request and accept call keyed by
        /// receiverUID; the unlock and energy requests take an answer flag that defaults to false.
        /// </summary>
        void unlockSend(Action<object> completeHandler, Action<string> errorHandler, string receiverUID);
        void unlockRequest(Action<object> completeHandler, Action<string> errorHandler, string receiverUID, bool answer = false);
        void unlockAccept(Action<object> completeHandler, Action<string> errorHandler, string receiverUID);

        void energySend(Action<object> completeHandler, Action<string> errorHandler, string receiverUID);
        void energyRequest(Action<object> completeHandler, Action<string> errorHandler, string receiverUID, bool answer = false);
        void energyAccept(Action<object> completeHandler, Action<string> errorHandler, string receiverUID);
        /// <summary>
        /// Takes no arguments beyond the handlers, as does premiumRequestShown.
        /// </summary>
        void energyRequestShown(Action<object> completeHandler, Action<string> errorHandler);

        void premiumRequest(Action<object> completeHandler, Action<string> errorHandler, string receiverUID, string item);
        /// <summary>
        /// answer is an int here, whereas the unlock and energy request answers are bools.
        /// </summary>
        void premiumSend(Action<object> completeHandler, Action<string> errorHandler, string receiverUID, int answer);
        void premiumAccept(Action<object> completeHandler, Action<string> errorHandler, string receiverUID);
        void premiumRequestShown(Action<object> completeHandler, Action<string> errorHandler);

        void notifyMessageShown(Action<object> completeHandler, Action<string> errorHandler, string id);

        void lastTransactionInfo(Action<object> completeHandler, Action<string> errorHandler);
        void updateUserInfo(Action<object> completeHandler, Action<string> errorHandler);
        void updateProductsTimer(Action<object> completeHandler, Action<string> errorHandler);

        void viralPost(Action<object> completeHandler, Action<string> errorHandler, int postId);
        void viralGroup(Action<object> completeHandler, Action<string> errorHandler, int group);
        void viralComplete(Action<object> completeHandler, Action<string> errorHandler);

        void buyOnFB(Action<object> completeHandler, Action<string> errorHandler, string data);
        void inviteFriendFBRespond(Action<object> completeHandler, Action<string> errorHandler, string data);
        void initOffer(Action<object> completeHandler, Action<string> errorHandler, string offerId);

        void getChestReward(Action<object> completeHandler, Action<string> errorHandler, int nodeId, int chestId);
        void getChiefReward(Action<object> completeHandler, Action<string> errorHandler, int id);

        //Quiz
        void startQuizGame(Action<object> completeHandler, Action<string> errorHandler, int money, string typeRound);
        /// <summary>
        /// Sits among the quiz calls but takes only a data string.
        /// </summary>
        void sendLog(Action<object> completeHandler, Action<string> errorHandler, string data);
        void sendStartQuizRound(Action<object> completeHandler, Action<string> errorHandler);
        void sendQuizAnswer(Action<object> completeHandler, Action<string> errorHandler, int mark);
        void getQuizReward(Action<object> completeHandler, Action<string> errorHandler);

        void sendBirthday(Action<object> completeHandler, Action<string> errorHandler, string birthday);
        void requestOfferType(Action<object> completeHandler, Action<string> errorHandler);
        void sendTourneyGetList(Action<object> completeHandler, Action<string> errorHandler);
        void getTournamentReward(Action<object> completeHandler, Action<string> errorHandler, string rangeId);
        void exchangeLotteryFish(Action<object> completeHandler, Action<string> errorHandler);
        void useLotteryTicket(Action<object> completeHandler, Action<string> errorHandler);
        void updateNPayOfferData(Action<object> completeHandler, Action<string> errorHandler);
        void getNPayBonusState(Action<object> completeHandler, Action<string> errorHandler);
        /// <summary>
        /// progress and maxLevel are strings, revision and debug are ints, and isSid defaults to
        /// true.
        /// </summary>
        void syncProgress(Action<object> completeHandler, Action<string> errorHandler, string progress, string maxLevel, int revision, string guidProvider, int debug, bool isSid = true);

        /// <summary>
        /// sendResLog and sendFullLog take the same arguments: a device id and a list of FileData.
        /// </summary>
        void sendResLog(Action<object> completeHandler, Action<string> errorHandler, string deviceId, List<FileData> logFiles);
        void sendFullLog(Action<object> completeHandler, Action<string> errorHandler, string deviceId, List<FileData> logFiles);
        void reachResourses(Action<object> completeHandler, Action<string> errorHandler, string deviceId, string status);

        void buySaleItem(Action<object> completeHandler, Action<string> errorHandler, string currentMapId);
        void getShopSale(Action<object> completeHandler, Action<string> errorHandler);
        /// <summary>
        /// Sends install data as a string-to-string dictionary.
        /// </summary>
        void sendInstall(Action<object> completeHandler, Action<string> errorHandler, Dictionary<string,string> data);
        void registerTester(Action<object> completeHandler, Action<string> errorHandler, string advertisingId);

        void getBuildingsUpgrades(Action<object> completeHandler, Action<string> errorHandler);
        /// <summary>
        /// The map and element ids are strings and the level is an int.
        /// </summary>
        void setBuildingUpgrade(Action<object> completeHandler, Action<string> errorHandler, string mapId, string elementId, int level);
        void checkBuildingIncome(Action<object> completeHandler, Action<string> errorHandler, string mapId);

        void getActiveQuests(Action<object> completeHandler, Action<string> errorHandler);
        /// <summary>
        /// Takes a QuestUpdateStruct rather than a string like most other calls.
        /// </summary>
        void setActiveQuests(Action<object> completeHandler, Action<string> errorHandler, QuestUpdateStruct questData);

        void sendFbLogoutRequest(Action<object> completeHandler, Action<string> errorHandler);
    }
}
