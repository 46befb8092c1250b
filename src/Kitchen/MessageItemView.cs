/*
 * Row in the message list that shows one MMessage and performs its action. setData stores the
 * message and calls setMessageViewByType, which picks the texts, the button, the click listener
 * and the avatar from the message's type code. setData then picks the item icon. Button handlers
 * either call a server facade request directly, or first send a social network notification and
 * make the server call in its callback. Each success path ends in giftGetHandler, addPremium or
 * addEnergy, and those call the message's giveHandler. closeMessage sends a separate request for
 * each type to dismiss the message.
 */
using kitchenLib.uiLib;
using Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
    public class MessageItemView : MonoBehaviour
    {
        [Inject]
        private Engine.ILog _log;
        [Inject]
        private readonly Engine.Localization.ILocalization _localization;
        [Inject]
        private readonly app.ILibrary _library;
        [Inject]
        private readonly Net.IServerFacade _serverFacade;
        [Inject]
        private readonly Social.ISocialManager _socialManager;
        [SerializeField]
        private Image _itemImage;
        [SerializeField]
        private Image _messageDefaultAvatar;
        [SerializeField]
        private RawImage _avatarRawImage;
        [SerializeField]
        private Texture2D _defaultAvatarBoy;
        [SerializeField]
        private Texture2D _defaultAvatarGirl;
        [SerializeField]
        private Texture2D _defaultAvatarChief;
        [SerializeField]
        private Button _greenButton;
        [SerializeField]
        private Button _blueButton;
        [SerializeField]
        private Text _giftNameText;
        [SerializeField]
        private Text _userNameText;
        [SerializeField]
        private Text _messageText;
        [SerializeField]
        private Text _premiumLimitText;
        [SerializeField]
        private Text _buttonText;

        /// <summary>
        /// Notification body chosen per type in setMessageViewByType and sent later by the
        /// notification handlers. Only types "1", "3", "7" and "8" set it; for other types it stays
        /// empty.
        /// </summary>
        private string _textInNotification = "";

        /// <summary>
        /// Threshold for type "8": the premium give button is replaced by the limit text once
        /// premiumRequestCount is above 3, so from 4 upward.
        /// </summary>
        private const int COUNT_HELP_PREMIUM = 3;

        private MMessage _model;

        /// <summary>
        /// Copied from the message in setData. Its "pic" attribute picks the icon and its "id"
        /// attribute builds the gift name key.
        /// </summary>
        public XmlNode xml { get; private set; }

        public string key { get { return _model.key; } }
        public string id { get { return _model.id; } }
        public string itemID { get { return _model.item; } }

        public MMessage model
        {
            get { return _model; }
        }

        /// <summary>
        /// Acts on type "8" messages only. It puts the row into the limit state: both buttons
        /// hidden and the premium limit text shown. This is the same state setMessageViewByType
        /// uses once the count exceeds COUNT_HELP_PREMIUM. Rows of any other type return unchanged.
        /// </summary>
        public void updatePosition()
        {
            if (_model.type != "8")
                return;

            _premiumLimitText.text = _localization["ASK_FOR_PREMIUM_LIMIT"];
            setMessageButtons (MessageButtonType.none);
            _premiumLimitText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Must run before any handler or key/id access, because those all read _model. Texts and
        /// buttons are set first, then the icon. Types "8" and "9" use the icon "prem" plus the
        /// item id, so item "3" gives "prem3". Type "10" hides the icon. Every other type loads the
        /// sprite named by the xml "pic" attribute after replaceItemSpriteName.
        /// </summary>
        public void setData(MMessage model)
        {
            _model = model;
            xml = _model.xml;

            setMessageViewByType();

            // Type "10" disables the image below, so it is switched back on before the type
            // checks.
            _itemImage.enabled = true;

            if (_model.type == "8" || _model.type == "9")
            {
                addItemIcon("prem" + _model.item);
                return;
            }
            
            if (_model.type != "10")
            {
                var imgName = replaceItemSpriteName(utils.XmlDataAdapter.attrAsString(xml, "pic"));
                _itemImage.sprite = _library.createObject<Sprite>(imgName).getIcon();
            }
            else
            {
                _itemImage.enabled = false;
            }
                
        }

        /// <summary>
        /// Remaps two sprite names: "PicGold" is shown as "PicMoney", and "PicMoney" is shown as
        /// "PicCrystal". Any other name passes through unchanged. The mapping is applied once and
        /// not chained, so "PicGold" yields "PicMoney", not "PicCrystal".
        /// </summary>
        private string replaceItemSpriteName(string spriteName)
        {
            var itemName = "";
            switch (spriteName)
            {
                case "PicGold":
                    itemName = "PicMoney";
                    break;
                case "PicMoney":
                    itemName = "PicCrystal";
                    break;
                default:
                    itemName = spriteName;
                    break;
            }

            return itemName;
        }

        /// <summary>
        /// Dismisses the message without the reward button. actionType is reset to 0 first. Types
        /// "3", "5", "1"/"7", "8" and "10" then send their own server request, each finishing in
        /// giftGetHandler. Any other type calls giveHandler at once, with no server call.
        /// </summary>
        public void closeMessage()
        {
            _model.actionType = 0;

            switch (_model.type)
            {
                case "3":
                    _serverFacade.unlockRequest(giftGetHandler, null, _model.id);
                    break;
                case "5":
                    _serverFacade.energyRequest(giftGetHandler, null, _model.id);
                    break;
                case "1":
                case "7":
                    // giftGet takes the message key, while the other requests here take the
                    // message id.
                    _serverFacade.giftGet(giftGetHandler, null, key, true);
                    break;
                case "8":
                    // Passes 0 here, whereas the notification path in getPremiumSendHandler passes
                    // 1.
                    _serverFacade.premiumSend(giftGetHandler, null, _model.id, 0);
                    break;
                case "10":
                    _serverFacade.notifyMessageShown(giftGetHandler, null, _model.id);
                    break;
                default:
                    _model.giveHandler(this, true);
                break;
            }
        }

        private void addItemIcon(string idIcon)
        {
            _itemImage.sprite = _library.createObject<Sprite>(idIcon).getIcon();
        }

        /// <summary>
        /// First hides all five texts, so only those a case switches back on stay visible. Types
        /// "0" to "9" start the avatar download, fill the gift name from "GIFTS_" plus the xml id
        /// and the user name, and attach one click listener. An unknown type leaves every text
        /// hidden and does not touch the buttons.
        /// </summary>
        private void setMessageViewByType()
        {
            _messageText.gameObject.SetActive(false);
            _giftNameText.gameObject.SetActive(false);
            _userNameText.gameObject.SetActive(false);
            _premiumLimitText.gameObject.SetActive(false);
            _buttonText.gameObject.SetActive(false);

            switch (_model.type)
            {
                case "0":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _buttonText.text = _localization["GET"];
                    _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                    _userNameText.text = _model.userName;
                    setMessageButtons(MessageButtonType.blueButton);
                    _blueButton.onClick.AddListener(getHandler);
                    _buttonText.gameObject.SetActive(true);
                    _giftNameText.gameObject.SetActive(true);
                    _userNameText.gameObject.SetActive(true);
                    break;
                // Types "1" and "7" use the green button. getAndGiveHandler first sends a
                // notification with _textInNotification, and only its callback claims the gift.
                case "1":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _buttonText.text = _localization["GET_AND_GIVE"];
                    _textInNotification = _localization["FRIEND_ENERGY_GIFT"];
                    _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                    _userNameText.text = _model.userName;
                    setMessageButtons(MessageButtonType.greenButton);
                    _greenButton.onClick.AddListener(getAndGiveHandler);
                    _buttonText.gameObject.SetActive(true);
                    _giftNameText.gameObject.SetActive(true);
                    _userNameText.gameObject.SetActive(true);
                    break;
                case "2":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _buttonText.text = _localization["GET"];
                    _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                    _userNameText.text = _model.userName;
                    setMessageButtons(MessageButtonType.blueButton);
                    _blueButton.onClick.AddListener(getHandler);
                    _buttonText.gameObject.SetActive(true);
                    _giftNameText.gameObject.SetActive(true);
                    _userNameText.gameObject.SetActive(true);
                    break;
                // Type "3" also sends a notification before any server call. The unlock request
                // runs only in the callback, unlockRequestComplete.
                case "3":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _buttonText.text = _localization["GET"];
                    _textInNotification = _localization["NOTIFICATION_FOR_PREMIUM_SEND"];
                    _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                    _userNameText.text = _model.userName;
                    setMessageButtons(MessageButtonType.blueButton);
                    _blueButton.onClick.AddListener(getHelpUnlockHandler);
                    _buttonText.gameObject.SetActive(true);
                    _giftNameText.gameObject.SetActive(true);
                    _userNameText.gameObject.SetActive(true);
                    break;
                case "4":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _buttonText.text = _localization["GET"];
                    _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                    _userNameText.text = _model.userName;
                    setMessageButtons(MessageButtonType.blueButton);
                    _blueButton.onClick.AddListener(getUnlockHandler);
                    _buttonText.gameObject.SetActive(true);
                    _giftNameText.gameObject.SetActive(true);
                    _userNameText.gameObject.SetActive(true);
                    break;
                case "5":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _buttonText.text = _localization["BUY_ENERGY_BTN_HELP"];
                    _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                    _userNameText.text = _model.userName;
                    setMessageButtons(MessageButtonType.blueButton);
                    _blueButton.onClick.AddListener(getEnergyHelpHandler);
                    _buttonText.gameObject.SetActive(true);
                    _giftNameText.gameObject.SetActive(true);
                    _userNameText.gameObject.SetActive(true);
                    break;
                case "6":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _buttonText.text = _localization["GET"];
                    _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                    _userNameText.text = _model.userName;
                    setMessageButtons(MessageButtonType.blueButton);
                    _blueButton.onClick.AddListener(getEnergyAcceptHandler);
                    _buttonText.gameObject.SetActive(true);
                    _giftNameText.gameObject.SetActive(true);
                    _userNameText.gameObject.SetActive(true);
                    // Tells the server the energy request message was shown as soon as the row is
                    // laid out, with no callbacks.
                    _serverFacade.energyRequestShown(null, null);
                    break;
                case "7":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _buttonText.text = _localization["GET_AND_GIVE"];
                    _textInNotification = _localization["GOLD_100_MESSAGE"];
                    _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                    _userNameText.text = _model.userName;
                    setMessageButtons(MessageButtonType.greenButton);
                    _greenButton.onClick.AddListener(getAndGiveHandler);
                    _buttonText.gameObject.SetActive(true);
                    _giftNameText.gameObject.SetActive(true);
                    _userNameText.gameObject.SetActive(true);
                    break;
                case "8":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _textInNotification = _localization["NOTIFICATION_FOR_PREMIUM_SEND"];

                    // Example: with premiumRequestCount 4, the limit text shows and there is no
                    // button. With 3, the blue Give button appears.
                    if (app.Game.instance.user.premiumRequestCount > COUNT_HELP_PREMIUM)
                    {
                        _premiumLimitText.text = _localization["ASK_FOR_PREMIUM_LIMIT"];
                        setMessageButtons(MessageButtonType.none);
                        _premiumLimitText.gameObject.SetActive(true);
                    }
                    else
                    {
                        _buttonText.text = _localization["GIVE"];
                        _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                        _userNameText.text = _model.userName;
                        setMessageButtons(MessageButtonType.blueButton);
                        _blueButton.onClick.AddListener(sendNotificationPremium);
                        _buttonText.gameObject.SetActive(true);
                        _giftNameText.gameObject.SetActive(true);
                        _userNameText.gameObject.SetActive(true);
                    }
                    break;
                case "9":
                    StartCoroutine(downloadAvatar(_model.userIcon));
                    _buttonText.text = _localization["GET"];
                    _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                    _userNameText.text = _model.userName;
                    setMessageButtons(MessageButtonType.blueButton);
                    _blueButton.onClick.AddListener(getPremiumAcceptHandler);
                    _buttonText.gameObject.SetActive(true);
                    _giftNameText.gameObject.SetActive(true);
                    _userNameText.gameObject.SetActive(true);
                    // Like type "6", tells the server the premium request was shown as soon as the
                    // row is built, with no callbacks.
                    _serverFacade.premiumRequestShown(null, null);
                    break;
                // Plain text message with the default avatar and no download. A button appears
                // only when actionType is not 0. It uses the button text from the message and
                // calls onActionClick. The gift and user name texts are filled but stay hidden.
                case "10":
                    setMessageAvatar(MessageAvatarType.defaultMessageAvatar);
                    _messageText.text = _model.text;
                    _messageText.gameObject.SetActive(true);

                    if (_model.actionType != 0)
                    {
                        _buttonText.text = _model.buttonText;
                    
                        _giftNameText.text = _localization["GIFTS_" + utils.XmlDataAdapter.attrAsString(_model.xml, "id")];
                        _userNameText.text = _model.userName;
                        setMessageButtons(MessageButtonType.blueButton);
                        _blueButton.onClick.AddListener(onActionClick);
                        _buttonText.gameObject.SetActive(true);
                        _giftNameText.gameObject.SetActive(false);
                        _userNameText.gameObject.SetActive(false);
                    }
                    else
                    {
                        setMessageButtons(MessageButtonType.none);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends the same request that closeMessage sends for type "10", so both pressing the
        /// action button and dismissing end in giftGetHandler.
        /// </summary>
        private void onActionClick()
        {
            _serverFacade.notifyMessageShown(giftGetHandler, null, _model.id);
        }
        
        /// <summary>
        /// Used by types "0" and "2". It calls giftGet without the trailing true argument that
        /// closeMessage and friendNotificationHandler pass.
        /// </summary>
        private void getHandler()
        {
            _serverFacade.giftGet(giftGetHandler, null, key);
        } 

        private void getPremiumAcceptHandler()
        {
            _serverFacade.premiumAccept(addPremium, null, _model.id);
        }

        /// <summary>
        /// Success callback for premiumAccept; the response object is ignored. It looks up the
        /// user's item by the message item converted to int, so "12" finds item 12, then adds one
        /// to its count and finishes through giveHandler. A non-numeric item makes Convert.ToInt32
        /// throw.
        /// </summary>
        private void addPremium(object o)
        {
            MItem item = app.Game.instance.user.items.find(System.Convert.ToInt32(_model.item));
            item.count += 1;
            var items = new Server.SItem();
            items.addItem(item.code.ToString(), item.count, false);
            _model.giveHandler(this, true);
        }

        private void getEnergyAcceptHandler()
        {
            _serverFacade.energyAccept(addEnergy, null, _model.id);
        }

        /// <summary>
        /// Type "8" Give button. It notifies the single recipient id with the premium text, and
        /// premiumSend is called only from the notification callback.
        /// </summary>
        private void sendNotificationPremium()
        {
            IEnumerable<string> ids = new string[1] { _model.id };
            _socialManager.socialNetwork.sendNotification("title", _textInNotification, ids, "", getPremiumSendHandler);
        }

        /// <summary>
        /// Notification callback; both arguments are ignored. It sends premiumSend with 1 and then
        /// posts the "typeFbPost6" analytics event.
        /// </summary>
        private void getPremiumSendHandler(string s, string[] strings)
        {
            _serverFacade.premiumSend(giftGetHandler, null, _model.id, 1);
            analytics.DevToDevController.instance.postEvent("typeFbPost6");
        }

        /// <summary>
        /// Success callback for energyAccept. When energy is below the maximum, it adds the count
        /// from energySets["soft"][ASK_ENERGY] and caps the result at maxEnergy. Example: energy
        /// 18, max 20, count 5 gives 23, capped to 20, and LocalServer.addEnergy receives 5. With
        /// energy at or above the maximum nothing is added, but giveHandler still runs.
        /// </summary>
        private void addEnergy(object o)
        {
            if (app.Game.instance.user.energy < app.Game.instance.user.maxEnergy)
            {
                var energy = JsonDataAdapter.toInt(app.Game.instance.user.energySets["soft"][ItemIds.ASK_ENERGY]["count"]);
                app.Game.instance.user.energy += energy;
                app.Game.instance.user.energy = app.Game.instance.user.energy > app.Game.instance.user.maxEnergy ? app.Game.instance.user.maxEnergy : app.Game.instance.user.energy;
                Server.LocalServer.instance.user.addEnergy(energy);
            }
            _model.giveHandler(this, true);
        }

        /// <summary>
        /// Types "1" and "7": sends the notification to the message id first. The gift is claimed
        /// in friendNotificationHandler.
        /// </summary>
        private void getAndGiveHandler()
        {
            IEnumerable<string> ids = new string[1] { _model.id };
            _socialManager.socialNetwork.sendNotification("title", _textInNotification, ids, "", friendNotificationHandler);
        }

        /// <summary>
        /// Type "4": accepts the unlock directly, with no notification.
        /// </summary>
        private void getUnlockHandler()
        {
            _serverFacade.unlockAccept(giftGetHandler, null, _model.id);
        }

        /// <summary>
        /// Type "5" button: calls energyRequest with a trailing true, whereas closeMessage calls it
        /// without one.
        /// </summary>
        private void getEnergyHelpHandler()
        {
            _serverFacade.energyRequest(giftGetHandler, null, _model.id, true);
        }

        private void getHelpUnlockHandler()
        {
            IEnumerable<string> ids = new string[1] { _model.id };
            _socialManager.socialNetwork.sendNotification("title", _textInNotification, ids, "", unlockRequestComplete);
        }

        /// <summary>
        /// Notification callback for type "3". It calls unlockRequest with a trailing true, while
        /// closeMessage calls it without one.
        /// </summary>
        private void unlockRequestComplete(string s, string[] strings)
        {
            _serverFacade.unlockRequest(giftGetHandler, null, _model.id, true);
        }

        private void friendNotificationHandler(string s, string[] strings)
        {
            _serverFacade.giftGet(giftGetHandler, null, key, true);
        }

        /// <summary>
        /// Shared success callback. It ignores the response and passes this row to the message's
        /// giveHandler with true.
        /// </summary>
        private void giftGetHandler(object o)
        {
            _model.giveHandler(this, true);
        }

        /// <summary>
        /// After this call at most one of the two buttons is active. none hides both.
        /// </summary>
        private void setMessageButtons(MessageButtonType buttonsType)
        {
            switch (buttonsType)
            {
                case MessageButtonType.blueButton:
                    _blueButton.gameObject.SetActive(true);
                    _greenButton.gameObject.SetActive(false);
                    break;
                case MessageButtonType.greenButton:
                    _greenButton.gameObject.SetActive(true);
                    _blueButton.gameObject.SetActive(false);
                    break;
                case MessageButtonType.none:
                    _greenButton.gameObject.SetActive(false);
                    _blueButton.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Hides both avatar images first. defaultPlayerAvatar has no case, so it leaves both
        /// hidden.
        /// </summary>
        private void setMessageAvatar(MessageAvatarType avatarType)
        {
            _avatarRawImage.gameObject.SetActive(false);
            _messageDefaultAvatar.gameObject.SetActive(false);

            switch (avatarType)
            {
                case MessageAvatarType.defaultMessageAvatar:
                    _messageDefaultAvatar.gameObject.SetActive(true);
                    break;
                case MessageAvatarType.playerAvatar:
                    _avatarRawImage.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Sets a default texture at once: "male" gets the boy texture, "female" the girl texture,
        /// and anything else the chief texture. With a non-empty URL it waits for the WWW download,
        /// swaps in the downloaded texture and makes the raw image the visible avatar. With an
        /// empty URL the visibility is left as it was.
        /// </summary>
        private IEnumerator downloadAvatar(string avatarUrl)
        {
           _avatarRawImage.texture = _model.userGender == "male" ? _defaultAvatarBoy : 
               _model.userGender == "female" ? _defaultAvatarGirl : _defaultAvatarChief;

            if (string.IsNullOrEmpty(avatarUrl)) yield break;

            WWW www = new WWW(avatarUrl);
            yield return www;
            _avatarRawImage.texture = www.texture;
            setMessageAvatar(MessageAvatarType.playerAvatar);
        }

        private enum MessageButtonType
        {
            none,
            blueButton,
            greenButton
        }
        private enum MessageAvatarType
        {
            defaultMessageAvatar,
            defaultPlayerAvatar,
            playerAvatar
        }
    }
}
