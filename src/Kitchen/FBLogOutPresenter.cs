/*
 * Casts the window model to IFBLogOutModel and forwards the close press to it; it keeps no view.
 */
using Engine;

namespace Kitchen
{
    public class FBLogOutPresenter : IFBLogOutPresenter
    {
        private IFBLogOutModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IFBLogOutModel)model;
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy()
        {
        }
    }
}
