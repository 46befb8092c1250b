/*
 * The settings window, which hands its triple to the Window base.
 */
using Engine;

namespace Kitchen
{
    public class SettingsWindow : Window
    {
        public SettingsWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
