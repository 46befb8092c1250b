/*
 * Exposes the transition model for the view to subscribe to, and forwards close and the
 * animation-finished signal to it. init must run first, since it stores the model by cast.
 */
using Engine;

namespace Kitchen
{
    public class TransitionScreenPresenter : ITransitionScreenPresenter
    {
        private ITransitionScreenModel _model;

        public ITransitionScreenModel model
        {
            get { return _model; }
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ITransitionScreenModel) model;
        }

        public void destroy()
        {
        }

        public void closePressed()
        {
            _model.close();
        }

        public void onAnimationCompleted()
        {
            _model.onAnimationCompleted();
        }
    }
}
