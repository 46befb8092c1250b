/*
 * Combines the level-complete model, view and presenter into a window through the base Window
 * constructor.
 */
namespace Kitchen
{
    using Engine;

    public class LevelCompletePopup : Window
    {
        public LevelCompletePopup(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
