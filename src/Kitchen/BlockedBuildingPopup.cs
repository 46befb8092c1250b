/*
 * Window class binding the blocked-building popup's model, view and presenter together.
 */
using Engine;

namespace Kitchen
{
    public class BlockedBuildingPopup : Window
    {
        public BlockedBuildingPopup(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
