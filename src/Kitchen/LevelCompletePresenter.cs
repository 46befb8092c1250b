/*
 * Keeps the level-complete model received in init and forwards close requests to it; the view
 * calls close when its countdown ends.
 */
namespace Kitchen
{
    using Engine;

    public class LevelCompletePresenter : ILevelCompletePresenter
    {
        private ILevelCompleteModel _model;

        public ILevelCompleteModel model
        {
            get { return _model; }
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ILevelCompleteModel)model;
        }

        public void close()
        {
            _model.close();
        }

        public void destroy()
        {
        }
    }
}
