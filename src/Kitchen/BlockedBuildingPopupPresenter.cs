/*
 * Presenter of the blocked-building popup; it keeps only the model, ignores the view, and forwards
 * the close action to the model.
 */
using Engine;

namespace Kitchen
{
    public class BlockedBuildingPopupPresenter : IBlockedBuildingPopupPresenter
    {
        private IBlockedBuildingPopupModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBlockedBuildingPopupModel) model;
        }

        public void destroy()
        {
        }

        public void close()
        {
            _model.close();
        }
    }
}
