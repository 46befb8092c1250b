/*
 * Holds the intro model passed in by the window framework and exposes it so the view can subscribe
 * to its changes; the view argument is not kept.
 */
namespace Kitchen
{
    using Engine;

    public class IntroPresener : IIntroPresenter
    {
        private IIntroModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IIntroModel) model;
        }

        public void destroy()
        {
        }

        public IIntroModel model
        {
            get { return _model; }
        }
    }
}
