/*
 * Presenter for the language window. init casts the generic model to the language model, which is
 * exposed through the model property, and closePressed forwards to its close.
 */
using Zenject;
using Engine;

namespace Kitchen
{
    public class LangsWindowPresenter : ILangsWindowPresenter
    {
        private ILangsWindowModel _model;
        public ILangsWindowModel model
        {
            get { return _model; }
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ILangsWindowModel)model;
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy(){
        }
    }
}
