using Engine.Localization;
using System.Collections.Generic;
using Engine;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;
using System;
using Engine.Time;
using Models;
using utils;
using Zenject;
using sound;
using MyExceptions;

public class QuestsPopupView : MonoBehaviour, IWindowView
{
    [Inject] private readonly DiContainer _container;
    [Inject] private readonly TSounds _tSounds;
   [Inject] private readonly ITime _time;
    [Inject] private readonly ITimersManager _timersManager;
    [Inject] private readonly IQuestsManager _questsManager;
    [SerializeField] private QuestsPopupMainItem _mainItemPrefab;
    [SerializeField] private QuestsPopupDailyItem _dailyItemPrefab;
    [SerializeField] private QuestsPopupRewardItem _questRewardItem;
    [SerializeField] private Text _popupTimer;
    [SerializeField] private Text _dailyTabTimeCounter;
    [SerializeField] private Text _weeklyTabTimeCounter;
    [SerializeField] private List<QuestsTabData> _tabsHolder;
    [SerializeField] private ScrollRect _mainQuestsScrollView;
    [SerializeField] private Slider _mainQuestsSlider;
    
    private IQuestsPopupPresenter _presenter;
    private QuestTabType _currentQuestTab;
    private Timer _timer;
    
    private double _dailyTimeLeft;
    private double _weeklyTimeLeft;

    [Serializable]
    public struct QuestsTabData
    {
        public QuestTabType TabType;
        public Button TabActiveBtn;
        public Button TabInactiveBtn;
        public GameObject TabDataHolder;
        public Transform QuestsHolder;
    }
    
    public GameObject getGameObject()
    {
        return gameObject;
    }

    public void init(IWindowPresenter presenter)
    {
        _presenter = (IQuestsPopupPresenter) presenter;
    }

    public void CloseBtnPressed()
    {
        _presenter.close();
    }
	
    public void MainTabPressed()
    {
        SwitchTabs(QuestTabType.Main);
    }
	
    public void DailyTabPressed()
    {
        SwitchTabs(QuestTabType.Daily);
    }
	
    public void WeeklyTabPressed()
    {
        SwitchTabs(QuestTabType.Weekly);
    }

    private void SwitchTabs(QuestTabType tabType)
    {
        _currentQuestTab = tabType;
        SetPopupTimer();
        _popupTimer.transform.parent.gameObject.SetActive(tabType != QuestTabType.Main);
        _tSounds.PlaySound(SoundConstants.MONEY_PICKUP);
        for (int i = 0; i < _tabsHolder.Count; i++)
        {
            QuestsTabData tabData = _tabsHolder[i];
            if (tabData.TabType == tabType)
            {
                tabData.TabActiveBtn.gameObject.SetActive(true);
                tabData.TabInactiveBtn.gameObject.SetActive(false);
                tabData.TabDataHolder.SetActive(true);
            }
            else
            {
                tabData.TabActiveBtn.gameObject.SetActive(false);
                tabData.TabInactiveBtn.gameObject.SetActive(true);
                tabData.TabDataHolder.SetActive(false);
            }
        }
    }
    
    public void InitQuestsPanel(QuestTabType tabType)
    {
        _container.Bind<QuestsPopupMainItem>().FromComponentInNewPrefab(_mainItemPrefab).AsTransient();
        _container.Bind<QuestsPopupDailyItem>().FromComponentInNewPrefab(_dailyItemPrefab).AsTransient();
        _container.Bind<QuestsPopupRewardItem>().FromComponentInNewPrefab(_questRewardItem).AsTransient();
        _currentQuestTab = tabType;
        TDownPanelView.instance.SetQuestsAttentionMark(false);
		
        _dailyTimeLeft = _questsManager.DailyQuestTime - _time.unixTimeStamp();
        _weeklyTimeLeft = _questsManager.WeeklyQuestTime - _time.unixTimeStamp();

        _timer = _timersManager.createTimer(1000);
        _timer.onTimer = timerHandler;
        _timer.start();
		
        SetQuests();
        SwitchTabs(tabType);
        _mainQuestsSlider.onValueChanged.AddListener
        (
            (float v) => 
            {
                _mainQuestsScrollView.verticalNormalizedPosition = 1 - v;
            }
        );
    }

    private void SetQuests()
    {
        for (int i = 0; i < _tabsHolder.Count; i++)
        {
            var questsByTab = _presenter.getQuestsByType(_tabsHolder[i].TabType);
            switch (_tabsHolder[i].TabType)
            {
                case QuestTabType.Main:
                    InitMainQuests(questsByTab, _tabsHolder[i].QuestsHolder);
                    break;
                case QuestTabType.Daily:
                    InitDailyQuests(questsByTab, _tabsHolder[i].QuestsHolder);
                    break;
                case QuestTabType.Weekly:
                    InitWeeklyQuests(questsByTab, _tabsHolder[i].QuestsHolder);
                    break;
            }
        }
    }

    private void SetPopupTimer()
    {
        switch (_currentQuestTab)
        {
            case QuestTabType.Daily:
                _popupTimer.text = _dailyTabTimeCounter.text;
                break;
            
            case QuestTabType.Weekly:
                _popupTimer.text = _weeklyTabTimeCounter.text;
                break;
        }
    }
    
    void timerHandler(TimerEvent timerEvent)
    {
        _dailyTimeLeft--;
        _weeklyTimeLeft--;

        if (_dailyTimeLeft <= 0d || _weeklyTimeLeft <= 0d)
        {
            _questsManager.QuestsManagerReset(true);
            CloseBtnPressed();
        }

        _dailyTabTimeCounter.text = mwUtils.SecToTime(_dailyTimeLeft);
        _weeklyTabTimeCounter.text = mwUtils.SecToTime(_weeklyTimeLeft);
        
        SetPopupTimer();
    }

    private void OnDestroy()
    {
        if (_timer != null)
        {
            _timer.stop();
        }
        _container.Unbind<QuestsPopupMainItem>();
        _container.Unbind<QuestsPopupDailyItem>();
        _container.Unbind<QuestsPopupRewardItem>();
    }
    
    private void InitMainQuests(List<Quest> mainQuests, Transform parentHolder)
    {
        for (int i = 0; i < mainQuests.Count; i++)
        {
            GameObject mainQuestItem = _container.Resolve<QuestsPopupMainItem>().gameObject;
            mainQuestItem.transform.SetParent(parentHolder);
            mainQuestItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            
            mainQuestItem.GetComponent<QuestsPopupMainItem>()
                .InitQuestsPopupMainItem(mainQuests[i]);
        }
    }
    
    private void InitDailyQuests(List<Quest> dailyQuests, Transform parentHolder)
    {
        for (int i = 0; i < dailyQuests.Count; i++)
        {
            GameObject dailyQuestItem = _container.Resolve<QuestsPopupDailyItem>().gameObject;
            dailyQuestItem.transform.SetParent(parentHolder);
            dailyQuestItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            dailyQuestItem.GetComponent<QuestsPopupDailyItem>()
                .InitQuestsPopupDailyItem(dailyQuests[i]);
        }
    }
    
    private void InitWeeklyQuests(List<Quest> weeklyQuests, Transform parentHolder)
    {
        for (int i = 0; i < weeklyQuests.Count; i++)
        {
            GameObject weeklyQuestItem = _container.Resolve<QuestsPopupDailyItem>().gameObject;
            weeklyQuestItem.transform.SetParent(parentHolder);
            weeklyQuestItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            weeklyQuestItem.GetComponent<QuestsPopupDailyItem>()
                .InitQuestsPopupDailyItem(weeklyQuests[i]);
        }
    }
}
