/*
 * Fills one quest row with its localized name, a progress bar, a count label and one reward icon
 * per reward. QuestsPopupView uses it for both daily and weekly quests. The info button opens the
 * quest complete popup with this quest as its data.
 */
using Engine.Localization;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Models;
using Engine;

public class QuestsPopupDailyItem : MonoBehaviour
{
    [Inject] private readonly DiContainer _container;
    [Inject] private readonly ILocalization _localization;
    [Inject] private readonly IUIManager _uiManager;
    
     [SerializeField] private Transform _rewardsHolder;
     [SerializeField] private Text _itemLabel;
     [SerializeField] private Text _itemCount;
     [SerializeField] private Image _itemProgress;

     private Quest _currentQuest;

     /// <summary>
     /// Fill is current over needed as a float, so 3 of 5 gives 0.6 and the label "3/5". The name
     /// key is QUEST_NAME_ plus the upper-cased quest name.
     /// </summary>
     public void InitQuestsPopupDailyItem(Quest quest)
     {
         _currentQuest = quest;
         _itemLabel.text = _localization["QUEST_NAME_" + _currentQuest.QuestName.ToString().ToUpper()];
         _itemProgress.fillAmount = (float)_currentQuest.QuestCurrentCount / _currentQuest.QuestNeedCount;
         _itemCount.text = _currentQuest.QuestCurrentCount + "/" + _currentQuest.QuestNeedCount;
         InitRewardItems();
     }
     
     public void OnQuestInfoButtonClick()
     {
         _uiManager.showWindow(typeof(QuestCompletePopupWindow)).setData( new object[]{ _currentQuest });
     }
     
     /// <summary>
     /// Resolves a new reward item per reward from the binding QuestsPopupView adds; only scale is
     /// reset after reparenting.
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
