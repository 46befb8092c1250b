/*
 * Defines a presenter with a single close operation.
 */
using Engine;

namespace Kitchen
{
    public interface IQuestCompletePopupPresenter : IWindowPresenter
    {
        void close();
    }
}
