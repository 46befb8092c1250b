/*
 * Ties a model, view and presenter into one window without extra behaviour.
 */
using Engine;

namespace Kitchen
{
    public class MainMenuWindow : Window
    {
        public MainMenuWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
