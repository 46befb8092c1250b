/*
 * Defines a presenter for close and for fetching quests by tab type.
 */
using Engine;
using System.Collections.Generic;
using Models;

namespace Kitchen
{
    public interface IQuestsPopupPresenter : IWindowPresenter
    {
        void close();

        List<Quest> getQuestsByType(QuestTabType tabType);
    }
}
