/*
 * Passes the well-done popup's close press to its model. It keeps no view and subscribes to no
 * model changes.
 */
using Engine;

namespace Kitchen
{
    public class WellDonePopupPresenter : IWellDonePoupPresenter
    {
        private IWellDonePopupModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IWellDonePopupModel) model;
        }

        public void destroy()
        {
        }

        public void closePressed()
        {
            _model.close();
        }
    }
}
