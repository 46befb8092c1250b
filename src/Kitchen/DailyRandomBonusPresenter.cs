/*
 * Relays the random-bonus model's bundle to its view, and passes the view's share-or-take choice
 * back to the model, which closes the window.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class DailyRandomBonusPresenter : IDailyRandomBonusPresenter
    {
        private IDailyRandomBonusModel _model;
        private DailyRandomBonusView _view;

        public IDailyRandomBonusModel model { get { return _model; } }
        public DailyRandomBonusView view { get { return _view; } }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IDailyRandomBonusModel)model;
            _view = (DailyRandomBonusView)view;

            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object oldVal, object newVal)
        {
            switch (field)
            {
                case DailyRandomBonusModel.InitRandomBonus:
                    // Reads the bundle from the old-value argument, where the model puts it; the
                    // direct cast throws if that argument holds another type.
                    view.SetRewardView((RandomBonusItemData)oldVal);
                    break;

                default:
                    break;
            }
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }

        public void closePressed(bool isShare)
        {
            _model.close(isShare);
        }
    }
}
