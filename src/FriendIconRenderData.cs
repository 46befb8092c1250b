/*
 * Fills one friend slot in a list with an avatar, a level, and gift or invite buttons. connect
 * stores the friend data and refreshes the view, and update hides the gift button when the user's
 * sent-gift list already holds this friend. A gift goes out first as a social notification and
 * then as a server request; on success the gift record is added to the local list, so later
 * refreshes keep the button hidden. Inviting a friend who is not yet in the game sends one of two
 * randomly chosen challenge texts.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using utils;

using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Button = UnityEngine.UI.Button;
using Social;
using DevToDev;
using Engine;
using Net;
using analytics;

public class FriendIconRenderData : MonoBehaviour
{
    #region Zenject
    [Inject] private ILog _log;
    [Inject] private readonly ISocialManager _socManager;
    [Inject] private readonly IServerFacade _serverFacade;
    #endregion
    public Texture2D defaultAvatarBoy;
    public Texture2D defaultAvatarGirl;
    public Texture2D defaultAvatarChief;
    public RawImage avatarRawImage;

    public GameObject inviteButton;
    public GameObject giftButton;
    public GameObject level;
    public GameObject plusOneBaks;

    private FriendListData _fListData;
    private bool _friendInGame;

    /// <summary>
    /// Gift record built in giveFriendHandler and read again by the success handler, which adds it
    /// to the sent list.
    /// </summary>
    private JsonData _giftData;

    IEnumerator imageLoad()
    {
        // The gender default is shown first and kept when there is no URL or the download fails.
        avatarRawImage.texture = _fListData.gender == "male" ? defaultAvatarBoy : _fListData.gender == "female" ? defaultAvatarGirl : defaultAvatarChief;
        if (string.IsNullOrEmpty(_fListData.iconUrl))
            yield break;

        using (WWW www = new WWW(_fListData.iconUrl))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarningFormat("downloadAvatar error={0}", www.error);
                yield break;
            }
            avatarRawImage.texture = www.texture;
            // Forces a layout pass so the new texture shows at once.
            Canvas.ForceUpdateCanvases();
        }
    }

    public void connect(FriendListData data)
    {
        _fListData = data;
        if (_fListData != null)
        {
            updateView();
        }
    }

    public void updateView()
    {
        StartCoroutine(imageLoad());
        // A negative level means the friend is not playing, which shows the invite and bonus
        // markers instead of the level and gift button.
        _friendInGame = _fListData.level >= 0;

        level.gameObject.SetActive(false);
        if (_friendInGame)
        {
            level.SetActive(true);
            level.gameObject.transform.GetComponentInChildren<Text>().text = _fListData.level.ToString();
        }
        giftButton.SetActive(_friendInGame);
        inviteButton.SetActive(_friendInGame == false);
        plusOneBaks.SetActive(_friendInGame == false);

        update();
    }

    public void update()
    {
        foreach (JsonData p in app.Game.instance.user.sendGift)
            if (p != null)
            {
                if (p.hasOwnProperty("i") && p.hasOwnProperty("t"))
                {
                    // A sent gift is an entry with "i" equal to the friend id and "t" equal to
                    // "1"; one match is enough to hide the button.
                    if (p["i"].ToString() == _fListData.id && p["t"].ToString() == "1")
                    {
                        giftButton.SetActive(false);
                        return;
                    }
                }
            }
    }

    public void giftButtonClick()
    {
        OnlineChecker.checkOnline(() =>
        {
            string[] toIds = new string[] { _fListData.id };
            _socManager.socialNetwork.sendNotification("", app.Game.instance.getText("FRIEND_ENERGY_GIFT"), toIds, "",
                                giveFriendHandler);
        });

    }

    void giveFriendHandler(string arg1, string[] arg2)
    {
        DevToDevController.instance.postEvent("typeFbPost1");

        OnlineChecker.checkOnline(() =>
        {
            _giftData = new JsonData();
            _giftData.SetJsonType(JsonType.Object);
            _giftData["i"] = _fListData.id;
            _giftData["t"] = 1;
            JsonData[] gifts = new JsonData[] { _giftData };
            // The body is a one-element JSON array of the form [{"i": friend id, "t": 1}], the
            // same shape that update looks for.
            _serverFacade.sendGift(onSuccessGiftSendHandler, onFaultGiftSendHandler,
                externalLib.Json.ToJson(gifts, false, false));
        });

    }

    private void onFaultGiftSendHandler(string obj)
    {
        _log.logWarning("Gift send Error" + obj);
    }

    private void onSuccessGiftSendHandler(object obj)
    {
        // Adding the record locally keeps update hiding the gift button without a server refresh.
        app.Game.instance.user.sendGift.Add(_giftData);
        giftButton.SetActive(false);
    }

    public void inviteButtonClick()
    {
        IEnumerable<string> toIds = new string[] { _fListData.id };
        Debug.Log("inviteButtonClick " + _fListData.id + " | toIds " + toIds);
        // For a friend already in the game, the invite button sends the same energy-gift
        // notification as the gift button.
        if (_friendInGame)
        {
            OnlineChecker.checkOnline(() =>
            {
                _socManager.socialNetwork.sendNotification("", app.Game.instance.getText("FRIEND_ENERGY_GIFT"),
                    toIds, "", giveFriendHandler);
            });
        }
        else
        {
            System.Random rand = new System.Random();
            // Next's upper bound is exclusive, so randId is 1 or 2, which chooses
            // CHALLENGE_NOTIFICATION_1 or CHALLENGE_NOTIFICATION_2.
            int randId = rand.Next(1, 3);
            if (_socManager.socialNetwork.callFriendActive)
            {
                OnlineChecker.checkOnline(() =>
                {
                    _socManager.socialNetwork.sendNotification(
                    "",
                    app.Game.instance.getText("CHALLENGE_NOTIFICATION_" + randId.ToString()),
                    toIds,
                    "",
                    onCompleteNotification
                );
                });
            }
            else
            {
                OnlineChecker.checkOnline(() =>
                {
                    // Without call-friend support the request is tagged "INVITE"; otherwise the
                    // tag is empty.
                    _socManager.socialNetwork.sendNotification(
                    "",
                    app.Game.instance.getText("CHALLENGE_NOTIFICATION_" + randId.ToString()),
                    toIds,
                    "INVITE",
                    onCompleteNotification
                );
                });
            }
        }
    }

    private void onCompleteNotification(string arg1, string[] arg2)
    {
        DevToDevController.instance.postEvent("typeFbPost3");
    }
}
