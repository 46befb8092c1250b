/*
 * Passes the inbox model's changes to its view: MESSAGES builds one item per message, and
 * MESSAGE_TAKEN destroys that single item. closePressed hands a level id to the model, which
 * closes the window with it as the result.
 */
using System.Collections.Generic;
using Engine;
using utils;

namespace Kitchen
{
    public class MessageWindowPresenter : IMessageWindowPresenter
    {
        private IMessageWindowModel _model;
        private MessageWindowView _view;

        public IMessageWindowModel model { get { return _model; } }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IMessageWindowModel)model;
            _view = (MessageWindowView)view;
            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object oldValue, object newValue)
        {
            switch (field)
            {
                case MessageWindowModel.MESSAGES:
                    _view.showMessages((List<MMessage>)newValue);
                    break;
                case MessageWindowModel.MESSAGE_TAKEN:
                    _view.removeMessage((MessageItemView)newValue);
                    break;
            }
        }

        public void closePressed(int idLevel)
        {
            // The view always passes 0 here, which is the same result a tap outside gives.
            _model.close(idLevel);
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }
    }
}
