/*
 * Displays one friend entry in a gift or invite list and sends a social notification when its
 * button is pressed. initFriendItem must run before Start, because Start reads _friendData to pick
 * a default avatar before downloading the real one. A non-negative level marks a playing friend,
 * who gets the gift button and a level label; anyone else gets the invite button. For a gift, the
 * notification callback sends a gift request to the server, and the server callback records the
 * gift on the user and destroys this item. Invitations only post an analytics event.
 */
using System;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using System.Collections;
using app;
using Engine;
using utils;
using Json = LitJson.JsonData;
using Engine.Net;
using analytics;
using Net;

public class GiftFriendItemView : MonoBehaviour
{
    [Inject]
    private ILog _log;

    [Inject]
    private readonly Social.ISocialManager _socManager;
    [Inject]
    private readonly IServerFacade _serverFacade;
    [Inject]
    private readonly IUIManager _uiManager;

    [SerializeField]
    private RawImage _friendSocialImage;
    [SerializeField]
    private Button _inviteButton;
    [SerializeField]
    private Button _giftButton;

    [SerializeField]
    private Texture2D _defaultAvatarBoy;
    [SerializeField]
    private Texture2D _defaultAvatarGirl;
    [SerializeField]
    private Texture2D _defaultAvatarChief;
    public GameObject level;

    private FriendListData _friendData;
    private Json _sendFriend;

    public void initFriendItem(FriendListData friendData)
    {
        _friendData = friendData;
        bool isFriend = _friendData.level >= 0;
        _inviteButton.gameObject.SetActive(!isFriend);
        _giftButton.gameObject.SetActive(isFriend);
	    level.gameObject.SetActive(false);
        if (isFriend)
        {
            level.SetActive(true);
            level.gameObject.transform.GetComponentInChildren<Text>().text = friendData.level.ToString();
        }
    }

    void Start()
    {
        // "male" and "female" pick the boy and girl textures. Any other gender value picks the
        // chief texture.
        _friendSocialImage.texture = _friendData.gender == "male" ? _defaultAvatarBoy :
            _friendData.gender == "female" ? _defaultAvatarGirl :
            _defaultAvatarChief;
        StartCoroutine(downloadAvatar(_friendData.iconUrl));
    }

    public void invitePressed()
    {
        pressSend();
    }

    /// <summary>
    /// Builds a one-element JSON array holding {"i": friend id, "t": 7} and sends it as a gift.
    /// Nothing is sent when the friend id is null or empty. The object is kept in _sendFriend so
    /// that sendGift can store the same data.
    /// </summary>
    private void friendsNotification(string arg1, string[] arg2)
    {
        if (String.IsNullOrEmpty(_friendData.id)) return;
        _sendFriend = new Json();
        _sendFriend.SetJsonType(LitJson.JsonType.Object);
        _sendFriend["i"] = _friendData.id;
        _sendFriend["t"] = 7;
        string json = externalLib.Json.ToJson(new Json[] { _sendFriend });
        _serverFacade.sendGift(sendGift, null, json);
        DevToDevController.instance.postEvent("typeFbPost2");
    }

    private void onInviteCompleteHandler(bool obj)
    {
    }

    private void onCompleteNotification(string arg1, string[] arg2)
    {
        DevToDevController.instance.postEvent("typeFbPost3");
    }

    public void giftPressed()
    {
        pressSend();
    }

    /// <summary>
    /// Server callback for the gift: appends the JSON object that was sent to the user's sent-gift
    /// list, then removes this list item.
    /// </summary>
    private void sendGift(object obj)
    {
        Game.instance.user.sendGift.Add(_sendFriend);
        Destroy(gameObject);
    }

    private IEnumerator downloadAvatar(string avatarUrl)
    {
        // With no url, the default avatar chosen in Start stays in place.
        if (string.IsNullOrEmpty(avatarUrl))
            yield break;
        WWW www = new WWW(avatarUrl);
        yield return www;
        _friendSocialImage.texture = www.texture;
        www.Dispose();
    }

    private void pressSend()
    {
        var toIds = new[] { _friendData.id };
        if (_friendData.level != -1)
        {
            // Every send goes through OnlineChecker.checkOnline as a callback rather than calling
            // the social network directly.
            OnlineChecker.checkOnline(() => _socManager.socialNetwork.sendNotification(
                "",
                app.Game.instance.getText("GOLD_100_MESSAGE"), toIds,
                "", friendsNotification));
        }
        else
        {
            // rnd.Next(1, 3) returns 1 or 2, so the text key is either CHALLENGE_NOTIFICATION_1 or
            // CHALLENGE_NOTIFICATION_2.
            System.Random rnd = new System.Random();
            int randId = rnd.Next(1, 3);
            // The two branches differ only in the fourth argument: empty when callFriendActive is
            // true, "INVITE" otherwise.
            if (_socManager.socialNetwork.callFriendActive)
            {
                OnlineChecker.checkOnline(() => _socManager.socialNetwork.sendNotification(
                    "",
                    app.Game.instance.getText("CHALLENGE_NOTIFICATION_" + randId), toIds,
                    "", onCompleteNotification));
            }
            else
            {
                OnlineChecker.checkOnline(() => _socManager.socialNetwork.sendNotification(
                    "",
                    app.Game.instance.getText("CHALLENGE_NOTIFICATION_" + randId), toIds,
                    "INVITE", onCompleteNotification));
            }
        }
    }
}
