/*
 * Connects the daily bonus model and view. It subscribes to the model's OnChanged, forwards the
 * fixed-days list and the random day to the view together with the server payload, and passes
 * button presses back to the model.
 */
using Engine;

namespace Kitchen
{
    public class DailyBonusPresenter : IDailyBonusPresenter
    {
        private IDailyBonusModel _model;
        private DailyBonusView _view;

        public IDailyBonusModel model { get { return _model; } }
        public DailyBonusView view { get { return _view; } }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IDailyBonusModel)model;
            _view = (DailyBonusView)view;

            // destroy must remove this subscription; otherwise the model keeps a reference to this
            // presenter.
            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object dayData, object newVal)
        {
            switch (field)
            {
                case DailyBonusModel.InitDailyBonus:
                    // Uses as-casts, so an argument of another type reaches the view as null.
                    view.InitDayItems(newVal as System.Collections.Generic.List<DailyBonusItemData>, dayData as LitJson.JsonData);
                    break;

                case DailyBonusModel.InitRandomDailyBonus:
                    view.InitRandomItem(newVal as DailyBonusItemData, dayData as LitJson.JsonData);
                    break;
            }
        }

        public void closePressed()
        {
            _model.close();
        }

        public void receivePressed(bool isShare)
        {
            _model.receive(isShare);
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }
    }

    /// <summary>
    /// Window wrapper binding this model, view and presenter; it adds nothing to the base class.
    /// </summary>
    public class TDailyBonusWindow : Window
    {
        public TDailyBonusWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
