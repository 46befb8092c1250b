/*
 * Connects the warning-update window's model to its view. When the model reports a new SECONDS
 * value, the view starts its countdown, and the view's next, time-over and close calls go straight
 * to the model.
 */
using Engine;

namespace Kitchen
{
    public class WarningUpdatePresenter : IWarningUpdatePresenter
    {
        private IWarningUpdateModel _model;
        private WarningUpdateView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IWarningUpdateModel)model;
            _view = (WarningUpdateView)view;
            // destroy removes this subscription. Until it runs, the model's event keeps a
            // reference to this presenter.
            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object oldValue, object newValue)
        {
            if (field == WarningUpdateModel.SECONDS)
            {
                // newValue is unboxed as a long, so the model must raise SECONDS with a boxed long
                // or the cast throws.
                _view.startTimer((long)newValue);
            }
        }

        public void nextPressed()
        {
            _model.next();
        }

        public void timeOver()
        {
            _model.timeOver();
        }

        public void close()
        {
            _model.close();
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }
    }
}
