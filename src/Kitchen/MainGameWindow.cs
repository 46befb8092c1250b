/*
 * Combines the main game model, view and presenter into a window through the base Window
 * constructor.
 */
namespace Kitchen
{
    using Engine;

    public class MainGameWindow : Window
    {
        public MainGameWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view,
            presenter)
        {
        }
    }
}
