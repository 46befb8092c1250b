/*
 * Fills one main quest row like the daily row, and adds a Do It action that closes the quests
 * popup and steers the player toward the quest's goal. World and upgrade quests get a tutorial
 * mask and arrow over the matching bottom-panel button. Level quests move on the current map, and
 * tech or ingredient upgrade quests open the shop. Any other quest name only closes the popup.
 */
using Engine.Localization;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Models;
using Engine;
using app;
using mapLib;
using ui;
using tutorialLib;

public class QuestsPopupMainItem : MonoBehaviour
{
    [Inject] private readonly DiContainer _container;
    [Inject] private readonly ILocalization _localization;
    [Inject] private readonly IUIManager _uiManager;
    [Inject] private readonly IGame _game;
    [Inject] private readonly TMapNavigator _mapNavigator;
    [Inject] private readonly Tutorial _tutorial;
    
    [SerializeField] private Transform _rewardsHolder;
    [SerializeField] private Text _itemLabel;
    [SerializeField] private Text _itemCount;
    [SerializeField] private Image _itemProgress;

    private Quest _currentQuest;

    /// <summary>
    /// Fill is current over needed as a float, so 2 of 8 gives 0.25 and the label "2/8".
    /// </summary>
    public void InitQuestsPopupMainItem(Quest quest)
    {
        _currentQuest = quest;
        _itemLabel.text = _localization["QUEST_NAME_" + _currentQuest.QuestName.ToString().ToUpper()];
        _itemProgress.fillAmount = (float)_currentQuest.QuestCurrentCount / _currentQuest.QuestNeedCount;
        _itemCount.text = _currentQuest.QuestCurrentCount + "/" + _currentQuest.QuestNeedCount;
        InitRewardItems();
    }
    
    public void OnDoItButtonClick()
    {
        // The quests popup is closed through its own view before any action below runs.
        QuestsPopupView view = (QuestsPopupView)_uiManager.findWindow(typeof(QuestsPopupWindow)).view;
        view.CloseBtnPressed();
        switch (_currentQuest.QuestName)
        {
            case QuestName.world:
            {
                RectTransform worldButtonRect = TDownPanelView.instance.WorldButton.GetComponent<RectTransform>();
                // sizeDelta can be negative on stretched anchors, so its absolute value is used;
                // for example, -96.7 becomes width 96 after the int cast truncates.
                int width = (int) Mathf.Abs(worldButtonRect.sizeDelta.x);
                int height = (int) Mathf.Abs(worldButtonRect.sizeDelta.y);
                _tutorial.CreateMask(TutorialClickTypes.OnPointerClick, (Vector2) worldButtonRect.position, width, height);
                _tutorial.ArrowPositionSet("0", "left", width, height);
                // Clicking the mask hides the tutorial again.
                _tutorial.tutorialView.tutorialMaskClicked = () => { _tutorial.Visible = false; };
                _tutorial.Visible = true;
                break;
            }
            case QuestName.upgrade:
            {
                // Same steps as the world case, aimed at the upgrade button instead.
                RectTransform upgradeRect = TDownPanelView.instance.UpgradeButton.GetComponent<RectTransform>();
                int width = (int) Mathf.Abs(upgradeRect.sizeDelta.x);
                int height = (int) Mathf.Abs(upgradeRect.sizeDelta.y);
                _tutorial.CreateMask(TutorialClickTypes.OnPointerClick, (Vector2) upgradeRect.position, width, height);
                _tutorial.ArrowPositionSet("0", "left", width, height);
                _tutorial.tutorialView.tutorialMaskClicked = () => { _tutorial.Visible = false; };
                _tutorial.Visible = true;
                break;
            }
            case QuestName.completeLevels:
                _mapNavigator.currentMap.GoToNextLevel();
                break;
            case QuestName.replayLevels:
                _mapNavigator.currentMap.GoToReplayLevel();
                break;
            // All four upgrade quest kinds share one action: opening the shop.
            case QuestName.secondTechUpgrade:
            case QuestName.thirdTechUpgrade:
            case QuestName.secondIngrUpgrade:
            case QuestName.thirdIngrUpgrade:
                _game.startShop();
                break;
        }
    }
     
    public void OnQuestInfoButtonClick()
    {
        _uiManager.showWindow(typeof(QuestCompletePopupWindow)).setData( new object[]{ _currentQuest });
    }
    
    /// <summary>
    /// Needs the QuestsPopupRewardItem binding that QuestsPopupView adds before building rows.
    /// </summary>
    private void InitRewardItems()
    {
        for (int i = 0; i < _currentQuest.QuestRewards.Count; i++)
        {
            GameObject rewardItem = _container.Resolve<QuestsPopupRewardItem>().gameObject;
            rewardItem.transform.SetParent(_rewardsHolder);
            rewardItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            
            rewardItem.GetComponent<QuestsPopupRewardItem>()
                .InitQuestsPopupRewardItem(_currentQuest.QuestRewards[i]);
        }
    }
}
