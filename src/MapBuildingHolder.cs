/*
 * Shows one building on the world map together with its play, keys, blocked and daily-income
 * controls. Init loads the building prefab by id, parents it under the content, initialises its
 * parts in map mode, sets the buttons from the last unlocked building and starts the claim timer.
 * Unlock-data changes re-run the button check until the object is destroyed. Update counts the
 * claim time down, filling a progress image in steps while it runs and showing the income button
 * once it ends, but only when some part has a level above 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using app;
using analytics;
using DevToDev;
using DigitalRuby.Tween;
using Engine;
using Kitchen;
using LitJson;
using mapLib;
using Models;
using Net;
using notifications;
using Server;
using utils;

using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Button = UnityEngine.UI.Button;

public class MapBuildingHolder : MonoBehaviour
{

    #region Zenject

    [Inject] private readonly ISceneManager _sceneManager;
    [Inject] private readonly TMapNavigator _mapNavigator;
    [Inject] private readonly IUIManager _uiManager;
    [Inject] private readonly IServerFacade _serverFacade;
    [Inject] private readonly IUnlocksAll _unlockAll;
    [Inject] private readonly IMUser _user;
    [Inject] private readonly IPushNotificationManager _pushNotificationManager;
    #endregion
    [SerializeField] private BuildingUpgradeConfig _currentBuilding;
    [SerializeField] private GameObject _keysButton;
    [SerializeField] private GameObject _playButtons;
    [SerializeField] private Button _blockedBuildingBtn;
    [SerializeField] private Text _keysCounText;
    [SerializeField] private GameObject _incomeButton;
    [SerializeField] private MapBuildingTutorialHelper _buildingTutorialHelper;
    [SerializeField] private Transform _content;
    [SerializeField] private Image _timerProgress;

    /// <summary>
    /// Cleared by a claim click and set again only when UpdateClaimTimer is called, so repeated
    /// clicks send one request.
    /// </summary>
    private bool _canSendClaimRequest = true;
    private int _buildingId;
    /// <summary>
    /// Filled in Init with 0, 5400, ..., 86400, which gives 16 equal steps used to quantise the
    /// timer fill.
    /// </summary>
    private int[] _progressSteps = new int[17];
    private float _timeToClaim;
    /// <summary>
    /// Blocks repeated play clicks until the transition-screen coroutine resumes.
    /// </summary>
    private bool _isPlayPressed;
    private WorldMapView _mainView;
    private float _nextProgressSwitch;

    public BuildingUpgradeConfig CurrentBuilding => _currentBuilding;
    public void Init(ILibrary library, int id, Dictionary<string, string> elemetsLevels, int timeToClaim, WorldMapView mainView, Vector3 contentScale)
    {
        for (int i = 0; i < _progressSteps.Length; i++)
        {
            _progressSteps[i] = i * 5400;
        }

        _currentBuilding =
            library.createMovieClip("building" + id)
            .GetComponent<BuildingUpgradeConfig>();

        _buildingId = id;

        _content.localScale = contentScale;

        _content.localPosition = Vector3.zero;
        _currentBuilding.transform.SetParent(_content);
        _currentBuilding.transform.localScale = Vector3.one;
        _currentBuilding.transform.localPosition = Vector3.zero;
        _currentBuilding.transform.SetAsFirstSibling();
        _incomeButton.SetActive(false);

        _mainView = mainView;

        // Subscribed here and removed in OnDestroy, so a destroyed holder is not called back.
        _unlockAll.OnChanged += OnUnlockDataChange;

        _currentBuilding.Init(library, elemetsLevels, null, true);
        CheckButtonsState();

        UpdateClaimTimer(timeToClaim);

        // For building 13 only, the play button is moved horizontally to line up with the main
        // part.
        if (_buildingId == 13)
        {
            var playBtnRecT = _buildingTutorialHelper.PlayButton.GetComponent<RectTransform>();
            var playBtnRecPos = playBtnRecT.position;

            playBtnRecPos.x = _currentBuilding.Elements[0].GetComponent<RectTransform>().position.x;
            playBtnRecT.position = playBtnRecPos;

        }
    }

    public void RefreshInit(ILibrary library, Dictionary<string, string> elemetsLevels, int timeToClaim)
    {
        // Does nothing when Init has not created the building yet.
        if(_currentBuilding == null)
        {
            return;
        }

        _incomeButton.SetActive(false);
        _currentBuilding.Init(library, elemetsLevels, null, true);
        CheckButtonsState();

        UpdateClaimTimer(timeToClaim);      
    }

    public int BuildingId => _buildingId;

    public Transform IncomeBtn => _incomeButton.transform;

    public bool IsIncomemeBtnAvailable => _incomeButton.activeSelf;

    public GameObject BuildingObjectByType(MapBuildingTutorialHelpType type)
    {
        // Without a play button no tutorial target is returned, whatever type is asked for;
        // unmatched types also give null.
        if(_buildingTutorialHelper.PlayButton == null)
        {
            return null;
        }

        GameObject helpObject = null;

        switch (type)
        {
            case MapBuildingTutorialHelpType.PlayBtn:

                helpObject = _buildingTutorialHelper.PlayButton.gameObject;
                break;

            case MapBuildingTutorialHelpType.UpgradeBtn:
                helpObject = _buildingTutorialHelper.UpgradeButton.gameObject;
                break;

            case MapBuildingTutorialHelpType.MoneyBtn:
                helpObject = _buildingTutorialHelper.MoneyButton.gameObject;
                break;

            case MapBuildingTutorialHelpType.Building:
                helpObject = _buildingTutorialHelper.BuildingObject.gameObject;
                break;

        }

        return helpObject;
    }

    private void OnDestroy()
    {
        _unlockAll.OnChanged -= OnUnlockDataChange;
    }

    /// <summary>
    /// Only the "unlockUpdate" field affects which buttons show.
    /// </summary>
    private void OnUnlockDataChange(string field, object oldData, object newData)
    {
        if(field == "unlockUpdate")
        {
            CheckButtonsState();
        }
    }

    private void CheckButtonsState()
    {
        // Example with last unlocked building 3: buildings 1 to 3 show play, building 4 shows
        // keys, and building 5 and above show the blocked button.
        int lastBuilding = _mapNavigator.getLastUnlockedBuildId();
        _keysButton.SetActive(_currentBuilding.BuildingId == lastBuilding + 1);
        _playButtons.SetActive(_currentBuilding.BuildingId <= lastBuilding);
        _blockedBuildingBtn.gameObject.SetActive(_currentBuilding.BuildingId > lastBuilding + 1);

        int completedLocations = 0;
        // Building id n reads maps[n - 1]; the absolute value sends id 0 to index 1.
        TMap map = _mapNavigator.maps[Mathf.Abs(_currentBuilding.BuildingId - 1)];
        for (int i = 0; i < map.locations.Count; i++)
        {
            if (map.locations[i].isCompleted)
                completedLocations++;
        }
        // Shows completed locations over the total, for example "4/10".
        _keysCounText.text = completedLocations + "/" + map.locations.Count;
    }

    public void OnUpgradeClik()
    {
        OnlineChecker.checkOnline(() =>
        {
            _mapNavigator.currentMapId = _buildingId;

            var customEventParams = new CustomEventParams();
            customEventParams.AddParam("stars", Server.LocalServer.instance.progress.GetMapStarsCount(_mapNavigator.currentMap.id));
            customEventParams.AddParam("current_user_level", Game.instance.user.currentLevelId);
            DevToDevController.instance.customEvent("ButtonUpradeLocationMap", customEventParams);

            Game.instance.startUpgradeBuilding();
        });
    }

    public void OnPlayGameClick()
    {
        // Ignores clicks while a menu load started by an earlier click is still pending.
        if (_isPlayPressed)
            return;

        _isPlayPressed = true;

        _mapNavigator.currentMapId = _currentBuilding.BuildingId;
        var customEventParams = new CustomEventParams();
        customEventParams.AddParam("stars",Server.LocalServer.instance.progress.GetMapStarsCount(_mapNavigator.currentMap.id));
        customEventParams.AddParam("superbucks",  Game.instance.user.gold);
        customEventParams.AddParam("crystals", Game.instance.user.money);
        customEventParams.AddParam("current_user_level", Game.instance.user.currentLevelId);
        DevToDevController.instance.customEvent("ButtonPlayWorld", customEventParams);
        StartCoroutine(processMenuLoad());
    }

    public void OnBlockedBuildingClick()
    {
        _uiManager.showWindow(typeof(BlockedBuildingPopup), -1, null, true);
    }

    public void OnIncomeClaimClick()
    {
        if (!_canSendClaimRequest)
            return;

        _canSendClaimRequest = false;
        // A 60-second countdown hides the income button and shows the progress image until
        // UpdateClaimTimer sets a new time.
        _timeToClaim = 60f;
        _pushNotificationManager.showDailyIncomeMessage();

        OnlineChecker.checkOnline(() =>
        {
            if (_mainView != null && _currentBuilding != null)
            {
                // Analytics and ClaimRewards run only when CheckReward reports true; otherwise
                // claiming stays blocked until UpdateClaimTimer is called.
                _mainView.CheckReward(_buildingId, (b) => 
                {
                    if (!b)
                        return;

                    var customEventParams = new CustomEventParams();
                    customEventParams.AddParam("superbucks", Game.instance.user.gold);
                    DevToDevController.instance.customEvent("ButtonDailyIncome", customEventParams);

                    _mainView.ClaimRewards(_buildingId, _currentBuilding, this); 
                });
            }
            else
                Debug.LogError("There is no main view or current building in " + BuildingId);
        });
    }

    public void UpdateClaimTimer(int time)
    {
        // Setting a new time also re-enables the claim clicks blocked by OnIncomeClaimClick.
        _timeToClaim = time;
        if(!_canSendClaimRequest)
        {
            _canSendClaimRequest = true;
        }
    }

    private void Update()
    {
        // Nothing changes for a building whose parts are all at level 0, so the income button
        // stays hidden after Init.
        if (_currentBuilding != null && !_currentBuilding.HasIncome()) return;
        if (_timeToClaim > 0)
        {
            _timeToClaim -= Time.deltaTime;
            _incomeButton.SetActive(false);
            _timerProgress.gameObject.SetActive(true);

            // Equals |Utils.Day - _timeToClaim|, which is the time elapsed in the current period
            // while _timeToClaim is below one day.
            float timeInSecond = Mathf.Abs((_timeToClaim / Utils.Day - 1) * Utils.Day);
            for (int i = 0; i < _progressSteps.Length; i++)
            {
                // Only a value strictly between two steps updates the fill. Example: 6000 lies
                // between 5400 and 10800, giving 5400/86400 = 0.0625. Values exactly on a step
                // leave the fill unchanged.
                if (i + 1 < _progressSteps.Length && timeInSecond > _progressSteps[i] && timeInSecond < _progressSteps[i + 1])
                {
                    float fillAmount = (float)_progressSteps[i] / (float)_progressSteps[_progressSteps.Length - 1];
                    _timerProgress.fillAmount = fillAmount;
                }
            }
        }
        else
        {
            _timerProgress.gameObject.SetActive(false);
            _incomeButton.SetActive(true);
        }
    }

    public void OnUnlockButtonClick()
    {
        // Opens the unlock window only if it is not already open, and passes it this building's
        // id.
        if(_uiManager.findWindow(typeof(TStopBlockpostWindow)) == null)
        {
            _uiManager.showWindow(typeof(TStopBlockpostWindow), -1, null, true).setData(BuildingId);
        }
    }

    private void serverRespond(object data)
    {
        // Every unlock flag stored as "0" or 0 is rewritten to "1", and then map locations are
        // refreshed for this building.
        for (int i = 0; i < _user.unlocks.Length; i++)
        {
            IDictionary dict = _user.unlocks[i];
            foreach (string k in dict.Keys)
            {
                IList idx = (IList)dict[k];
                for (int j = 0; j < idx.Count; j++)
                {
                    JsonData obj = _user.unlocks[i][k][j];
                    if (obj.IsString)
                    {
                        if ((string)obj == "0")
                            _user.unlocks[i][k][j] = "1";
                    }
                    else if ((int)obj == 0)
                        _user.unlocks[i][k][j] = "1";
                }
            }
        }

        
        _mapNavigator.currentMapId = _currentBuilding.BuildingId;
        _mapNavigator.updateMapsLocations(true, false);
        
    }

    private IEnumerator processMenuLoad()
    {
        // Waits on whatever setData returns before allowing another play click.
        yield return _uiManager.showWindow(typeof(TransitionScreenWindow), WINDOW_DEPTH.WINDOW_5, null, true).setData(
            "menu", null, null,
            null);
        _isPlayPressed = false;
    }

    [Serializable]
    public class MapBuildingTutorialHelper
    {
        public UnityEngine.UI.Button PlayButton;
        public UnityEngine.UI.Button UpgradeButton;
        public UnityEngine.UI.Button MoneyButton;
        public RectTransform BuildingObject;
    }

    public enum MapBuildingTutorialHelpType
    {
        PlayBtn,
        UpgradeBtn,
        MoneyBtn,
        Building
    }
}
