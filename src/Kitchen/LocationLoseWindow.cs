/*
 * Joins the location-lose model, view and presenter into one base Window.
 */
using Engine;

namespace Kitchen
{
    public class LocationLoseWindow : Window
    {
        public LocationLoseWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
