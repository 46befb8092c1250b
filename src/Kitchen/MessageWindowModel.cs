using System;
using System.Collections.Generic;
using System.Xml;
using Engine;
using LitJson;
using Models;
using utils;

namespace Kitchen
{
    /// <summary>
    /// The player's inbox: the server's notices ("m": {i id, t text, b button text, a level the button leads to}).
    /// A notice taken is dropped from the user; one taken by its button closes the window with its level.
    /// </summary>
    public class MessageWindowModel : IMessageWindowModel
    {
        public const string MESSAGES = "messages";
        public const string MESSAGE_TAKEN = "messageTaken";

        private const string NOTIFY_MESSAGE = "10";

        private readonly IUIManager _uiManager;
        private readonly IMUser _user;

        public Action<string, object, object> OnChanged { get; set; }

        public bool isFromStack { get; private set; }

        public MessageWindowModel(IUIManager uiManager, IMUser user)
        {
            _uiManager = uiManager;
            _user = user;
        }

        public void setData(bool isFromStack)
        {
            this.isFromStack = isFromStack;
        }

        public void init()
        {
            var messages = new List<MMessage>();
            var xml = new XmlDocument();
            foreach (JsonData notice in _user.notifyMessages)
            {
                var message = new MMessage
                {
                    id = notice["i"].ToString(),
                    key = notice["i"].ToString(),
                    type = NOTIFY_MESSAGE,
                    text = notice["t"].ToString(),
                    buttonText = JsonDataAdapter.hasOwnProperty(notice, "b") ? notice["b"].ToString() : "",
                    actionType = JsonDataAdapter.hasOwnProperty(notice, "a") ? JsonDataAdapter.toInt(notice["a"]) : 0
                };
                message.xml = xml.CreateElement("message");
                ((XmlElement)message.xml).SetAttribute("id", message.id);
                message.giveHandler = (item, taken) => onTaken(notice, item);
                messages.Add(message);
            }
            WindowModelHelper.safeCall(OnChanged, MESSAGES, null, messages);
        }

        private void onTaken(JsonData notice, MessageItemView item)
        {
            var left = new List<JsonData>(_user.notifyMessages);
            left.Remove(notice);
            _user.notifyMessages = left;
            WindowModelHelper.safeCall(OnChanged, MESSAGE_TAKEN, null, item);
            if (item.model.actionType != 0)
            {
                close(item.model.actionType);
            }
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close(0);
        }

        public void close(int idLevel)
        {
            _uiManager.closeWindow(this, idLevel);
        }
    }
}
