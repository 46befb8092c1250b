/*
 * Combines the level goals model, view and presenter into a window through the base Window
 * constructor.
 */
namespace Kitchen
{
    using Engine;

    public class LevelGoalsPopup : Window
    {
        public LevelGoalsPopup(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
