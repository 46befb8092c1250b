/*
 * Subscribes to the model in init and turns an IS_CONNECTED change into the view's connected or
 * error panel; destroy removes the handler so the model stops calling into this view.
 */
using Engine;

namespace Kitchen
{
    public class FBConnectDiscconectPresenter : IFBConnectDiscconectPresenter
    {
        private IFBConnectDiscconectModel _model;
        private FBConnectDiscconectView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IFBConnectDiscconectModel)model;
            _view = (FBConnectDiscconectView)view;
            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object oldValue, object newValue)
        {
            if (field == FBConnectDiscconectModel.IS_CONNECTED)
            {
                // newValue carries the bool that setData passed.
                _view.showConnected((bool)newValue);
            }
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }
    }
}
