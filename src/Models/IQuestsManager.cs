/*
 * Declares quest bookkeeping: quests are kept as current, completed and not-active lists, and as
 * per-location lists keyed by an int id, along with daily and weekly times as doubles.
 * QuestsManagerReset's withServerRequest defaults to true, and CheckCompletedQuests takes an
 * optional callback.
 */
using System;
using System.Collections.Generic;

using Engine;
using utils;
using kitchenLib;
using Kitchen;


namespace Models
{
    public interface IQuestsManager 
    {

        void QuestsManagerReset(bool withServerRequest = true);
        void UpdateQuest(QuestUpdateData questUpdateData);
        void DisableQuest(Quest quest);
        void ReceiveQuest(Quest quest);
        void CheckCompletedQuests(Action callback = null);
        void InitLocationQuests();
        List<Quest> CurrentQuests { get; }
        List<Quest> CompletedQuests { get; }
        List<Quest> NotActiveQuests { get; }
        Dictionary<int, List<Quest>> LocationQuests { get; }
        double DailyQuestTime { get; }
        double WeeklyQuestTime { get; }
    }
}
