/*
 * Presenter for the bonus animation: it listens for the model's items change to start the view's
 * animation, and passes the view's finished signal back so the model can close the window. The
 * subscription made in init is removed in destroy.
 */
namespace Kitchen
{
    using Engine;

    public class BonusElementAnimationPresenter : IBonusElementAnimationPresenter
    {
        private IBonusElementAnimationModel _model;
        private BonusElementAnimationView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBonusElementAnimationModel) model;
            _view = (BonusElementAnimationView) view;
            _model.OnChanged += OnModelChanged;
        }

        private void OnModelChanged(string field, object prevVal, object val)
        {
            if (field == BonusElementAnimationModel.field_items)
            {
                _view.play(_model.items);
            }
        }

        public void finished()
        {
            _model.finished();
        }

        public void destroy()
        {
            _model.OnChanged -= OnModelChanged;
        }
    }
}
