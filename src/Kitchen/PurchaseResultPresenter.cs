/*
 * Forwards the model's success flag to the view, which picks the texts, and the view's close press
 * to the model; destroy removes the listener that init added.
 */
using Engine;

namespace Kitchen
{
    public class PurchaseResultPresenter : IPurchaseResultPresenter
    {
        private IPurchaseResultModel _model;
        private PurchaseResultView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IPurchaseResultModel)model;
            _view = (PurchaseResultView)view;
            _model.OnChanged += onModelChanged;
        }

        private void onModelChanged(string field, object oldValue, object newValue)
        {
            // The field name is matched as the literal "success", the same string the model sends.
            if (field == "success")
            {
                _view.showResult((bool)newValue);
            }
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy()
        {
            _model.OnChanged -= onModelChanged;
        }
    }
}
