/*
 * Shows the progress chest button on the lower panel and keeps a static reference to the live
 * instance. Start indexes every child of the game XML "chests" node by its "id" attribute and
 * subscribes to progress UI updates. Each DownPanel update recomputes the user's chest progress
 * and calls updateState. updateState picks the user's current chest and sets one of three
 * statuses, which decides both the visuals shown and the window onChestClick opens. OnDestroy
 * unsubscribes and clears the static instance.
 */
using System;
using System.Collections.Generic;
using analytics;
using app;
using DevToDev;
using Engine;
using Kitchen;
using utils;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using SyncProgressManager = Server.SyncProgressManager;

public class TChestIcon : MonoBehaviour
{
    [Inject]
    private IUIManager _uiManager;
    public enum ChestStatus
    {
        ChestReadyToOpen,
        ChestOpened,
        ChestNeedStars
    }

    public ChestStatus CurrentStatus { get; private set; }

    [SerializeField]
    private Button _chestButton;

    [SerializeField]
    private GameObject _chestOpened;
    [SerializeField]
    private GameObject _chestClosed;
    [SerializeField]
    private GameObject _chestNeedStars;

    [SerializeField]
    private GameObject _chestSignIcon;

    [SerializeField]
    private Text _chestStarsCount;

    public GameObject ChestButton { get { return _chestButton.gameObject; } }

    public static TChestIcon instance;
    /// <summary>
    /// Keys are the "id" attributes, so a repeated id in the XML makes Add throw in Start.
    /// </summary>
    private Dictionary<int, System.Xml.XmlNode> _chestsData = new Dictionary<int, System.Xml.XmlNode>();
    private System.Xml.XmlNode _chest;
    private int _previousChestID = -1;
    private bool _needSendDevToDev;

    private void Start()
    {
        instance = this;
        foreach (System.Xml.XmlNode t in Game.instance.gameXML["chests"].ChildNodes)
        {
            _chestsData.Add(XmlDataAdapter.attrAsInt(t, "id"), t);
        }
        updateState();
        SyncProgressManager.onProgressUiUpdate += onProgressUiUpdate;
    }

    private void onProgressUiUpdate(Server.ProgressUpdateType type)
    {
        if (type != Server.ProgressUpdateType.DownPanel)
            return;
        Game.instance.user.updateChestProgress();
        updateState();
    }

    private void OnDestroy()
    {
        SyncProgressManager.onProgressUiUpdate -= onProgressUiUpdate;
        instance = null;
    }

    private void setChestStatus(ChestStatus status)
    {
        CurrentStatus = status;

        // Exactly one of the opened, closed and need-stars visuals is active for each status. The
        // sign icon shows only when the chest is ready to open, and the button is disabled only
        // once it has been opened.
        switch (CurrentStatus)
        {
            case ChestStatus.ChestReadyToOpen:
                _chestButton.interactable = true;
                _chestOpened.SetActive(false);
                _chestClosed.SetActive(true);
                _chestNeedStars.SetActive(false);
                _chestSignIcon.SetActive(true);
                break;
            case ChestStatus.ChestOpened:
                _chestButton.interactable = false;
                _chestOpened.SetActive(true);
                _chestClosed.SetActive(false);
                _chestNeedStars.SetActive(false);
                _chestSignIcon.SetActive(false);
                break;
            case ChestStatus.ChestNeedStars:
                _chestButton.interactable = true;
                _chestOpened.SetActive(false);
                _chestClosed.SetActive(false);
                _chestNeedStars.SetActive(true);
                _chestSignIcon.SetActive(false);
                break;
        }
    }

    public void onChestClick()
    {
        DevToDevController.instance.customEvent("ButtonChest");
        // ChestOpened does nothing beyond the analytics event. For the other statuses, a window of
        // the same type that is already open blocks showing a second one.
        switch (CurrentStatus)
        {
            case ChestStatus.ChestReadyToOpen:
                var openWindow = _uiManager.findWindow(typeof(ChestOpenWindow));
                if (openWindow != null) return;
                _uiManager.showWindow(typeof(ChestOpenWindow)).setData(_chest);
                    break;
            case ChestStatus.ChestNeedStars:
                var warningWindow = _uiManager.findWindow(typeof(ChestWarningWindow));
                if (warningWindow != null) return;
                _uiManager.showWindow(typeof(ChestWarningWindow)).setData(_chest);
                    break;
        } 
    }
    public void updateState()
    {
        // A chest id equal to the number of chests means none remain, and the icon hides itself;
        // with three chests, id 3 hides it. Any other id must be a key in _chestsData, or the
        // lookup throws.
        int id = Game.instance.user.getChestId();
        if (id == _chestsData.Count)
            _chest = null;
        else
            _chest = _chestsData[id];
        if (_chest == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        _previousChestID = _chest != null ? XmlDataAdapter.attrAsInt(_chest, "id") : -1;
        if (Game.instance.user.isChestReceived(XmlDataAdapter.attrAsInt(_chest, "id")))
        {
            _needSendDevToDev = false;
            setChestStatus(ChestStatus.ChestOpened);
        }
        else
        {
            int starsNum = Game.instance.user.getStars();
            // With 5 stars and need_stars 8, the label reads "5/8".
            if (starsNum < XmlDataAdapter.attrAsInt(_chest, "need_stars"))
            {
                // The flag records that this chest was last seen lacking stars. The next update
                // that finds enough stars posts the "Chest" analytics event once and then clears
                // the flag.
                _needSendDevToDev = true;
                setChestStatus(ChestStatus.ChestNeedStars);
                _chestStarsCount.text = starsNum + "/" + XmlDataAdapter.attrAsString(_chest, "need_stars");
            }
            else
            {
                if (_previousChestID == XmlDataAdapter.attrAsInt(_chest, "id") && _needSendDevToDev)
                {
                    string userStars = "star_" + starsNum;
                    var prm = new CustomEventParams();
                    prm.AddParam("Chest_id", "Chest_" + XmlDataAdapter.attrAsInt(_chest, "id") + 1);
                    prm.AddParam("stars_get", userStars);
                    DevToDevController.instance.customEvent("Chest", prm);
                }
                _needSendDevToDev = false;
                setChestStatus(ChestStatus.ChestReadyToOpen);
            }
        }
    }
}
