/*
 * Joins the daily random bonus model, view and presenter into one Window.
 */
using Engine;

namespace Kitchen
{
    public class DailyRandomBonusWindow : Window
    {
        public DailyRandomBonusWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
