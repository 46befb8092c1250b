/*
 * Joins the save-progress model to its view. The model's REWARD change shows or hides the reward
 * panel. Close takes the model's cancelled path, and connect starts the model's social login.
 * destroy undoes the OnChanged subscription made in init.
 */
using System.Xml;
using Engine;

namespace Kitchen
{
    public class SaveProgressPresenter : ISaveProgressPresenter
    {
        private ISaveProgressModel _model;
        private SaveProgressView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ISaveProgressModel)model;
            _view = (SaveProgressView)view;
            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object oldValue, object newValue)
        {
            if (field == SaveProgressModel.REWARD)
            {
                _view.showReward((XmlNode)newValue);
            }
        }

        public void closePressed()
        {
            // true makes the model close the window with the "cancel" result. Only a successful
            // login closes it with "ok".
            _model.close(true);
        }

        public void connectPressed()
        {
            _model.connect();
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }
    }
}
