/*
 * Relays the offer model's userAction change to the view, and the view's buy and close presses to
 * the model. init subscribes to OnChanged and destroy unsubscribes, so setData must be called on
 * the model after init for the view to be filled.
 */
using System.Xml;
using Engine;

namespace Kitchen
{
    public class TOfferWinPresenter : ITOfferWinPresenter
    {
        private ITOfferWinModel _model;
        private TOfferWinView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ITOfferWinModel)model;
            _view = (TOfferWinView)view;
            _model.OnChanged += onModelChanged;
        }

        private void onModelChanged(string field, object oldValue, object newValue)
        {
            if (field == "userAction")
            {
                _view.setData((XmlNode)oldValue, (XmlNode)newValue);
            }
        }

        public void buyPressed(string purchseId)
        {
            _model.buy(purchseId);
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
