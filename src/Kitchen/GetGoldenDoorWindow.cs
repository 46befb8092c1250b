/*
 * Joins the golden-door model, view and presenter into one base Window.
 */
using Engine;

namespace Kitchen
{
    public class GetGoldenDoorWindow : Window
    {
        public GetGoldenDoorWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
