/*
 * Defines a model set by quest tab type that returns the quest list for a given tab type.
 */
using Engine;
using Models;
using System;
using System.Collections.Generic;

namespace Kitchen
{
    public interface IQuestsPopupModel : IWindowModel, IObservable
    {
        void close();
        void setData(QuestTabType tabType);

        List<Quest> getQuestsByType(QuestTabType tabType);
    }
}
