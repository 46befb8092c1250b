/*
 * Turns the quest-complete popup model's change events into view updates. init casts the model and
 * view to their concrete popup types and subscribes to OnChanged, so the model's fields reach the
 * view. destroy removes that subscription, and close passes straight to the model.
 */
using System.Collections.Generic;
using Engine;

namespace Kitchen
{
    public class QuestCompletePopupPresenter : IQuestCompletePopupPresenter
    {
        private IQuestCompletePopupModel _model;
        private QuestCompletePopupView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IQuestCompletePopupModel)model;
            _view = (QuestCompletePopupView)view;
            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object oldValue, object newValue)
        {
            switch (field)
            {
                // The new value has to be the runtime type cast here; anything else throws
                // InvalidCastException. Field names not listed are ignored.
                case QuestCompletePopupModel.QUESTS_COMPLETE:
                    _view.InitQuestCompletePanel((List<QuestCompleteRewardData>)newValue);
                    break;
                case QuestCompletePopupModel.QUEST_INFO:
                    _view.InitQuestInfoPanel((QuestCompleteRewardData)newValue);
                    break;
            }
        }

        public void close()
        {
            _model.close();
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }
    }
}
