/*
 * Subscribes to the model in init and passes each change's new value, cast to int, to
 * MaxItemView.setData; destroy removes the handler.
 */
using Engine;

namespace Kitchen
{
    public class MaxItemPresenter : IMaxItemPresenter
    {
        private IMaxItemModel _model;
        private MaxItemView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IMaxItemModel)model;
            _view = (MaxItemView)view;
            _model.OnChanged += onModelChanged;
        }

        private void onModelChanged(string field, object oldValue, object newValue)
        {
            // The field is not checked, and the model raises only itemId.
            _view.setData((int)newValue);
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
