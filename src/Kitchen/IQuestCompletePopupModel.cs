/*
 * Defines a model set from a quest, with close.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IQuestCompletePopupModel : IWindowModel, IObservable
    {
        void close();
        void setData(Quest questData);
    }
}
