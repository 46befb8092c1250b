/*
 * Keeps the level goals model received in init and forwards close requests to it, whether they
 * come from a panel click or the view's timer.
 */
namespace Kitchen
{
    using Engine;

    public class LevelGoalsPresenter : ILevelGoalsPresenter
    {
        private ILevelGoalsModel _model;

        public ILevelGoalsModel model
        {
            get { return _model; }
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ILevelGoalsModel)model;
        }

        public void destroy()
        {
        }

        public void close()
        {
            _model.close();
        }
    }
}
