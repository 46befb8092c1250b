/*
 * Presenter for the key info popup. init casts the generic window model to the popup model, and
 * closePressed forwards to that model's close.
 */
using Engine;

namespace Kitchen
{
    public class KeyInfoPopupPresenter : IKeyInfoPopupPresenter
    {
        private IKeyInfoPopupModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            // init must run before closePressed. A model of any other type makes this cast throw
            // InvalidCastException.
            _model = (IKeyInfoPopupModel)model;
        }

        public void closePressed()
        {
            _model.close();
        }


        public void destroy(){}
    }
}
