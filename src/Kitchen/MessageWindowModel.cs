using System;
using System.Collections.Generic;
using System.Xml;
using Engine;
using LitJson;
using Models;
using Server;
using utils;

namespace Kitchen
{
    /// <summary>
    /// The player's inbox: the server's notices ("m": {i id, t text, b button text, a level the button leads to}), and the
    /// friends' gifts and requests that MUser.countMessages counts, each under the friend's name.
    /// A notice taken is dropped from the user; one taken by its button closes the window with its level.
    /// </summary>
    public class MessageWindowModel : IMessageWindowModel
    {
        public const string MESSAGES = "messages";
        public const string MESSAGE_TAKEN = "messageTaken";

        private const string NOTIFY_MESSAGE = "10";

        // A friend's gift of gold (GOLD_100_MESSAGE).
        private const int GIFT_GOLD = 100;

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
            // A friend's gift is {"i": the friend's uid, "t": its message type, "k": the key /g/r takes it by}: "1" energy and
            // "7" gold, each to take and give back, "0" and "2" the same given back. A request or help is {"i": the friend's
            // uid} ("p": the item, for a premium item): "3"/"4" an unlock, "5"/"6" energy, "8"/"9" a premium item.
            foreach (JsonData gift in _user.gifts)
            {
                messages.Add(friendMessage(xml, gift["t"].ToString(), gift, _user.gifts));
            }
            addFriendMessages(messages, xml, "3", _user.unlocksAskers);
            addFriendMessages(messages, xml, "4", _user.unlocksHelpers);
            addFriendMessages(messages, xml, "5", _user.friendsWhoAreAskingForEnergy);
            addFriendMessages(messages, xml, "6", _user.friendsWhoHaveHelpedMe);
            addFriendMessages(messages, xml, "8", _user.friendsWhoAreAskingForPremium);
            addFriendMessages(messages, xml, "9", _user.friendsWhoHaveHelpedMePremium);
            WindowModelHelper.safeCall(OnChanged, MESSAGES, null, messages);
        }

        private void addFriendMessages(List<MMessage> messages, XmlDocument xml, string type, List<JsonData> list)
        {
            foreach (JsonData entry in list)
            {
                messages.Add(friendMessage(xml, type, entry, list));
            }
        }

        // The message's xml names what it gives ("GIFTS_<id>" and its "pic"): energy, gold, the unlock or the premium item.
        // Its action type stays 1 until the item's delete button (closeMessage) zeroes it: a message deleted gives nothing.
        private MMessage friendMessage(XmlDocument xml, string type, JsonData entry, List<JsonData> list)
        {
            var friend = _user.getAppFriend(entry["i"].ToString());
            var message = new MMessage
            {
                id = entry["i"].ToString(),
                key = JsonDataAdapter.hasOwnProperty(entry, "k") ? entry["k"].ToString() : "",
                type = type,
                item = JsonDataAdapter.hasOwnProperty(entry, "p") ? entry["p"].ToString() : "",
                actionType = 1,
                userName = friend == null ? "" : friend.firstname + " " + friend.lastname,
                userIcon = friend == null ? "" : friend.bigImageUrl,
                userGender = friend == null ? "" : friend.gender
            };
            string gift = gives(type, message.item);
            message.xml = xml.CreateElement("message");
            ((XmlElement)message.xml).SetAttribute("id", gift);
            ((XmlElement)message.xml).SetAttribute("pic", "Pic" + char.ToUpper(gift[0]) + gift.Substring(1));
            message.giveHandler = (item, taken) => onFriendMessageTaken(entry, list, item);
            return message;
        }

        private static string gives(string type, string item)
        {
            switch (type)
            {
                case "2":
                case "7":
                    return "gold";
                case "3":
                case "4":
                    return "unlock";
                case "8":
                case "9":
                    return item;
                default:
                    return "energy";
            }
        }

        // A gift taken adds its energy (a friend's, as the energy sets' soft "30998" count) or gold, and a help with an unlock
        // fills the next free place of the last unlock with the friend; energy and premium items sent are added by the item
        // (the premium item to the local server's items, which are then saved).
        private void onFriendMessageTaken(JsonData entry, List<JsonData> list, MessageItemView item)
        {
            if (item.model.actionType != 0)
            {
                switch (item.model.type)
                {
                    case "0":
                    case "1":
                        var energy = JsonDataAdapter.toInt(_user.energySets["soft"][ItemIds.ASK_ENERGY]["count"]);
                        _user.energy += energy;
                        LocalServer.instance.user.addEnergy(energy);
                        break;
                    case "2":
                    case "7":
                        _user.gold += GIFT_GOLD;
                        LocalServer.instance.user.addGold(GIFT_GOLD);
                        break;
                    case "4":
                        fillUnlock(item.model.id);
                        break;
                    case "9":
                        new SItem().save();
                        break;
                }
            }
            list.Remove(entry);
            _user.updateMessages();
            WindowModelHelper.safeCall(OnChanged, MESSAGE_TAKEN, null, item);
        }

        private void fillUnlock(string friendId)
        {
            JsonData last = _user.unlocks[_user.unlocks.Length - 1];
            foreach (string key in last.Keys)
            {
                for (int i = 0; i < last[key].Count; i++)
                {
                    if (last[key][i].ToString() == "0")
                    {
                        last[key][i] = friendId;
                        LocalServer.instance.user.setUnlockLevels(externalLib.Json.ToObject(externalLib.Json.ToJson(_user.unlocks)));
                        return;
                    }
                }
            }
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
