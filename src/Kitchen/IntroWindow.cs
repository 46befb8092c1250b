/*
 * Combines the intro model, view and presenter into one window through the base Window
 * constructor.
 */
namespace Kitchen
{
    using Engine;

    public class IntroWindow : Window
    {
        public IntroWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
