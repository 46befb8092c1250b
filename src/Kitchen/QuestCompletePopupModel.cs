/*
 * Turns a Quest into popup data for listeners. Each reward gets a library sprite and its count,
 * the name comes from a localized key, and the description shows progress as current/need. A
 * completed quest is sent as QUESTS_COMPLETE in a one-item list, and any other status is sent
 * alone as QUEST_INFO. close, also on a tap outside, closes with no result.
 */
using System;
using System.Collections.Generic;
using Engine;
using app;
using Engine.Localization;
using Models;
using UnityEngine;

namespace Kitchen
{
    public class QuestCompletePopupModel : IQuestCompletePopupModel
    {
        public const string QUESTS_COMPLETE = "questsComplete";
        public const string QUEST_INFO = "questInfo";

        private readonly IUIManager _uiManager;
        private readonly ILibrary _library;
        private readonly ILocalization _localization;

        public Action<string, object, object> OnChanged { get; set; }

        public QuestCompletePopupModel(IUIManager uiManager, ILibrary library, ILocalization localization)
        {
            _uiManager = uiManager;
            _library = library;
            _localization = localization;
        }

        public void setData(Quest questData)
        {
            var rewards = new List<QuestRewardInfo>();
            foreach (QuestRewardData reward in questData.QuestRewards)
            {
                rewards.Add(new QuestRewardInfo
                {
                    RewardSprite = _library.createObject<Sprite>(reward.QuestRewardType == QuestRewardType.crystals ? "PicCrystal" : "hdmoney"),
                    RewardAmount = reward.QuestRewardCount
                });
            }
            var data = new QuestCompleteRewardData
            {
                RewardName = _localization["QUEST_NAME_" + questData.QuestName.ToString().ToUpper()],
                RewardDescription = questData.QuestCurrentCount + "/" + questData.QuestNeedCount,
                QuestRewardData = rewards
            };
            if (questData.Status == QuestStatus.Complete)
            {
                // The listener for QUESTS_COMPLETE gets a List, not a single item.
                WindowModelHelper.safeCall(OnChanged, QUESTS_COMPLETE, null, new List<QuestCompleteRewardData> { data });
            }
            else
            {
                WindowModelHelper.safeCall(OnChanged, QUEST_INFO, null, data);
            }
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close();
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }
    }
}
