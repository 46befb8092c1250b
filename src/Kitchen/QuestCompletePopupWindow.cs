/*
 * A popup window that hands its model, view and presenter to the Window base.
 */
using Engine;

namespace Kitchen
{
    public class QuestCompletePopupWindow : Window
    {
        public QuestCompletePopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
