/*
 * A quests popup window that hands its triple to the Window base.
 */
using Engine;

namespace Kitchen
{
    public class QuestsPopupWindow : Window
    {
        public QuestsPopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
