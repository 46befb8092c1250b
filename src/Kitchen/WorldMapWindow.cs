/*
 * Window that binds a world map model, view and presenter and adds nothing to the base Window.
 */
using Engine;

namespace Kitchen
{
    public class WorldMapWindow : Window
    {
        public WorldMapWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
