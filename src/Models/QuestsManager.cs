/*
 * Keeps the player's quests in lists by state, in step with the server. The constructor clears the
 * lists and asks the server for state. The answer is matched with quests.xml by id, sorted into
 * lists and grouped by location. UpdateQuest, DisableQuest and ReceiveQuest change a quest, move
 * it between lists and send its new state back. CheckCompletedQuests shows completed quests one at
 * a time and receives each.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Engine;
using Engine.Cache;
using Kitchen;
using LitJson;
using Net;
using utils;

namespace Models
{
    /// <summary>
    /// The player's quests: quests.xml gives each quest, the server (/q/gq) the player's state of each
    /// ({"q": [{"qid", "t", "c", "s", "l"}], "dt": daily end, "wt": weekly end}); changes go back by /q/qu.
    /// </summary>
    public class QuestsManager : IQuestsManager
    {
        /// <summary>
        /// Set in the constructor, so it refers to the most recently built manager.
        /// </summary>
        public static QuestsManager Instance { get; private set; }

        private readonly IServerFacade _serverFacade;
        private readonly IUIManager _uiManager;
        private readonly IMUser _user;
        private readonly IFileCache _fileCache;

        /// <summary>
        /// In-progress and completed quests. A completed quest stays here and in CompletedQuests
        /// until it is received.
        /// </summary>
        public List<Quest> CurrentQuests { get; private set; }
        /// <summary>
        /// Completed quests waiting for their popup and reward. CheckCompletedQuests takes them
        /// from the front.
        /// </summary>
        public List<Quest> CompletedQuests { get; private set; }
        public List<Quest> NotActiveQuests { get; private set; }
        /// <summary>
        /// CurrentQuests grouped by numeric location id. Only InitLocationQuests rebuilds it; the
        /// other changes leave it as it was.
        /// </summary>
        public Dictionary<int, List<Quest>> LocationQuests { get; private set; }
        /// <summary>
        /// Set from the answer's "dt" and "wt" values, read as whole numbers.
        /// </summary>
        public double DailyQuestTime { get; private set; }
        public double WeeklyQuestTime { get; private set; }

        public QuestsManager(IServerFacade serverFacade, IUIManager uiManager, IMUser user, IFileCache fileCache)
        {
            Instance = this;
            _serverFacade = serverFacade;
            _uiManager = uiManager;
            _user = user;
            _fileCache = fileCache;
            QuestsManagerReset(true);
        }

        private void clear()
        {
            CurrentQuests = new List<Quest>();
            CompletedQuests = new List<Quest>();
            NotActiveQuests = new List<Quest>();
            LocationQuests = new Dictionary<int, List<Quest>>();
        }

        public void QuestsManagerReset(bool withServerRequest = true)
        {
            clear();
            if (withServerRequest)
            {
                // The answer arrives in onQuestsLoaded. Until then every list is empty.
                _serverFacade.getActiveQuests(onQuestsLoaded, null);
            }
        }

        private void onQuestsLoaded(object response)
        {
            JsonData data = (JsonData)response;
            XmlDocument document = new XmlDocument();
            // quests.xml is read from the file cache and parsed again on each server answer.
            document.LoadXml(_fileCache.getText("quests.xml"));
            XmlNode questsXml = document.DocumentElement;
            // Cleared again so a later answer replaces the lists rather than adding to them.
            clear();
            foreach (JsonData progress in JsonDataAdapter.toArray(data["q"]))
            {
                int id = JsonDataAdapter.toInt(progress["qid"]);
                // Progress entries whose id has no quest in quests.xml are skipped.
                XmlNode questXml = questsXml.findChild(x => x.attrAsInt("id") == id);
                if (questXml == null)
                {
                    continue;
                }
                // A missing "l" gives an empty location. InitLocationQuests later skips it because
                // it does not parse as a number.
                string location = progress.hasOwnProperty("l") ? progress["l"].ToString() : "";
                Quest quest = new Quest(progress, questXml, location);
                // Statuses other than these three leave the quest out of every list.
                switch (quest.Status)
                {
                    case QuestStatus.NotActive:
                        NotActiveQuests.Add(quest);
                        break;
                    case QuestStatus.Complete:
                        CompletedQuests.Add(quest);
                        CurrentQuests.Add(quest);
                        break;
                    case QuestStatus.InProgress:
                        CurrentQuests.Add(quest);
                        break;
                }
            }
            DailyQuestTime = JsonDataAdapter.toLong(data["dt"]);
            WeeklyQuestTime = JsonDataAdapter.toLong(data["wt"]);
            InitLocationQuests();
        }

        /// <summary>
        /// Each current quest goes under its location id when that id parses as an int. "12" goes
        /// under 12, while "" or "abc" is left out.
        /// </summary>
        public void InitLocationQuests()
        {
            LocationQuests = new Dictionary<int, List<Quest>>();
            foreach (Quest quest in CurrentQuests)
            {
                int location;
                if (!int.TryParse(quest.QuestLocationId, out location))
                {
                    continue;
                }
                if (!LocationQuests.ContainsKey(location))
                {
                    LocationQuests[location] = new List<Quest>();
                }
                LocationQuests[location].Add(quest);
            }
        }

        public void UpdateQuest(QuestUpdateData questUpdateData)
        {
            // Every in-progress current quest with the given name is changed and sent, so two
            // quests sharing a name both advance.
            foreach (Quest quest in CurrentQuests)
            {
                // Quests no longer in progress are skipped, so a quest is added to CompletedQuests
                // here at most once, when it turns complete.
                if (quest.QuestName != questUpdateData.QuestName || quest.Status != QuestStatus.InProgress)
                {
                    continue;
                }
                if (questUpdateData.NeedReset)
                {
                    quest.QuestCounterReset();
                }
                else
                {
                    quest.CounterAdd(questUpdateData.QuestCount);
                }
                // Status is read after the change. If the change completed the quest, it is queued
                // for CheckCompletedQuests but stays in CurrentQuests.
                if (quest.Status == QuestStatus.Complete)
                {
                    CompletedQuests.Add(quest);
                }
                sendQuest(quest);
            }
        }

        /// <summary>
        /// Moves the quest from the current and completed lists to the not-active list and sends
        /// its new state. LocationQuests still holds it until InitLocationQuests runs again.
        /// </summary>
        public void DisableQuest(Quest quest)
        {
            quest.QuestDisabled();
            CurrentQuests.Remove(quest);
            CompletedQuests.Remove(quest);
            NotActiveQuests.Add(quest);
            sendQuest(quest);
        }

        /// <summary>
        /// Marks the quest received and drops it from the completed and current lists. Each reward
        /// is added both to the in-memory user and to the local server's user.
        /// </summary>
        public void ReceiveQuest(Quest quest)
        {
            quest.QuestReceived();
            CompletedQuests.Remove(quest);
            CurrentQuests.Remove(quest);
            foreach (QuestRewardData reward in quest.QuestRewards)
            {
                // Crystals go to money and any other type to gold. Rewards of 5 crystals and 100
                // money give money +5 and gold +100.
                if (reward.QuestRewardType == QuestRewardType.crystals)
                {
                    _user.money += reward.QuestRewardCount;
                    Server.LocalServer.instance.user.addMoney(reward.QuestRewardCount);
                }
                else
                {
                    _user.gold += reward.QuestRewardCount;
                    Server.LocalServer.instance.user.addGold(reward.QuestRewardCount);
                }
            }
            sendQuest(quest);
        }

        /// <summary>
        /// Shows the completed quests one after another, gives their rewards, then calls back.
        /// </summary>
        public void CheckCompletedQuests(Action callback = null)
        {
            // With no completed quests left, the callback runs, which also ends the chain of
            // popups.
            if (CompletedQuests.Count == 0)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            Quest quest = CompletedQuests[0];
            // When the popup closes, the quest is received, which removes it from CompletedQuests,
            // and this method runs again. Quests therefore show one at a time until the list is
            // empty.
            _uiManager.showWindow(typeof(QuestCompletePopupWindow), -1, (window, result) =>
            {
                ReceiveQuest(quest);
                CheckCompletedQuests(callback);
            }, true).setData(new object[] { quest });
        }

        private void sendQuest(Quest quest)
        {
            // The server facade gets null success and error handlers, so the result of the update
            // is not checked here.
            _serverFacade.setActiveQuests(null, null, new QuestUpdateStruct
            {
                QuestId = quest.Id,
                QuestStatus = (int)quest.Status,
                QuestCount = quest.QuestCurrentCount,
                QuestLocation = toInt(quest.QuestLocationId),
                QuestType = toInt(quest.ServerQuestType)
            });
        }

        /// <summary>
        /// Location and type ids that are empty or not numeric are sent as 0.
        /// </summary>
        private static int toInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }
    }
}
