/*
 * Fills a quest popup in one of two modes: a completion panel for a list of finished quests, with
 * a win sound and looping particle backdrop, or an info panel for one quest with no effects. Both
 * modes share SetUpPanelView, which spawns one name row per quest and one reward row per distinct
 * reward sprite, summing amounts across quests. Rows and particles are new instances resolved from
 * transient prefab bindings the view adds to the injected container. OnDestroy removes those
 * bindings again. init must run before the confirm button is used, because closing goes through
 * the presenter it stores.
 */
using System.Collections;
using System.Collections.Generic;
using Engine;
using Engine.Localization;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;
using sound;
using Object = UnityEngine.Object;

public class QuestCompletePopupView : MonoBehaviour, IWindowView
{
    /// <summary>
    /// Used both to register the prefab bindings and to resolve fresh row and particle instances
    /// from them.
    /// </summary>
    [Inject] private readonly DiContainer _container;
    [Inject] private readonly ILocalization _localization;
    [Inject] private readonly TSounds _tSounds;

    [SerializeField] private QuestCompleteRewardItem _rewardItemPrefab;
    [SerializeField] private QuestCompleteItemName _itemNamePrefab;
    [SerializeField] private Transform _rewardsHolder;
    [SerializeField] private Transform _itemNamesHolder;
    [SerializeField] private Text _descriptionText;
    [SerializeField] private Text _titleText;
    [SerializeField] private VerticalLayoutGroup _descriptionVerticalLayout;
    [SerializeField] private Image _starsBg;

    [Header("BgEffects")]
    [SerializeField] private ParticleCompleteTrigger _particlesEffect0;
    [SerializeField] private ParticleCompleteTrigger _particlesEffect1;
    [SerializeField] private ParticleCompleteTrigger _particlesEffect2;
    /// <summary>
    /// Number of rounds of three particles that CreateParticles spawns; for example, 4 gives 12
    /// particles.
    /// </summary>
    [SerializeField] private int _particlesPoolCount;
    [SerializeField] private Transform _particlesParent;
    /// <summary>
    /// Corners of the rectangle, in anchoredPosition units, inside which particles are placed.
    /// </summary>
    [SerializeField] private Vector2 _minCoordinates;
    [SerializeField] private Vector2 _maxCoordinates;
    
    private IQuestCompletePopupPresenter _presenter;
    /// <summary>
    /// Quests shown. InitQuestInfoPanel appends to this list, while InitQuestCompletePanel replaces
    /// it with the caller's list by reference, not by copy.
    /// </summary>
    private List<QuestCompleteRewardData> _itemsData = new List<QuestCompleteRewardData>();

    /// <summary>
    /// Every spawned particle, kept so RunParticlesSystem can start them all.
    /// </summary>
    private List<ParticleCompleteTrigger> _particles = new List<ParticleCompleteTrigger>();
    
    public GameObject getGameObject()
    {
        return gameObject;
    }

    public void init(IWindowPresenter presenter)
    {
        _presenter = (IQuestCompletePopupPresenter) presenter;
    }

    public void OnConfirmButtonClick()
    {
        _presenter.close();
    }

    /// <summary>
    /// Registers the three particle prefabs under the ids "particle0" to "particle2", which
    /// CreateParticles resolves by id; each Bind is guarded by a HasBinding check.
    /// </summary>
    public void InitQuestCompletePanel(List<QuestCompleteRewardData> itemsData)
    {
        if (!_container.HasBinding<ParticleCompleteTrigger>())
        {
            _container.Bind<ParticleCompleteTrigger>().WithId("particle0").FromComponentInNewPrefab(_particlesEffect0).AsTransient();
        }
        if (!_container.HasBinding<ParticleCompleteTrigger>())
        {
            _container.Bind<ParticleCompleteTrigger>().WithId("particle1").FromComponentInNewPrefab(_particlesEffect1).AsTransient();
        }
        if (!_container.HasBinding<ParticleCompleteTrigger>())
        {
            _container.Bind<ParticleCompleteTrigger>().WithId("particle2").FromComponentInNewPrefab(_particlesEffect2).AsTransient();
        }
        _itemsData = itemsData;
        // Two or more quests pick QUESTS_COMPLETE_TITLE and exactly one picks
        // QUEST_COMPLETE_TITLE; an empty list would fail later in SetUpPanelView.
        _titleText.text = _itemsData.Count > 1 ? _localization["QUESTS_COMPLETE_TITLE"] : _localization["QUEST_COMPLETE_TITLE"];
        _starsBg.enabled = true;
        SetUpPanelView();
        CreateParticles();
    }

    /// <summary>
    /// Appends the single quest and hides the star background; with one entry, SetUpPanelView shows
    /// the description and aligns the layout to the top.
    /// </summary>
    public void InitQuestInfoPanel(QuestCompleteRewardData itemsData)
    {
        _itemsData.Add(itemsData);
        _titleText.text = _localization["QUEST_INFO_TITLE"];
        _starsBg.enabled = false;
        SetUpPanelView();
    }

    /// <summary>
    /// Spawns _particlesPoolCount × 3 particles, cycling through the three ids, parents and scales
    /// them, plays the win sound and starts them all.
    /// </summary>
    private void CreateParticles()
    {
        for (int j = 0; j < _particlesPoolCount; j++)
        {
            for (int i = 0; i < 3; i++)
            {
                string id = "particle" + i;
                ParticleCompleteTrigger particle = _container.ResolveId<ParticleCompleteTrigger>(id);
                // Each time this particle raises OnPlayComplete it is moved and replayed, so the
                // effect keeps repeating for as long as the trigger raises the event.
                particle.OnPlayComplete += updateParticleSystem;
                
                // set to particles parent
                particle.transform.SetParent(_particlesParent);

                // set scale
                if (particle.WithAnimation)
                {
                    // Animated particles get a random scale from 0.7 to 1.0, others from 2.5 to
                    // 3.5.
                    float scale = UnityEngine.Random.Range(0.7f, 1.0f);
                    particle.transform.localScale = new Vector2(scale, scale);
                }
                else
                {
                    float scale = UnityEngine.Random.Range(2.5f, 3.5f);
                    particle.transform.localScale = new Vector2(scale, scale);
                }
                
                // add to particles list
                _particles.Add(particle);
            }
        }
        
        _tSounds.PlaySound(SoundConstants.LEVEL_WIN);

        StartCoroutine(RunParticlesSystem());
    }

    /// <summary>
    /// Picks a random point in the rectangle between _minCoordinates and _maxCoordinates, then
    /// resets and plays the particle. For example, with min (-300,-200) and max (300,200) it might
    /// land at (120,-45).
    /// </summary>
    private void updateParticleSystem(ParticleCompleteTrigger particleObject)
    {    
        particleObject.RectTransform.anchoredPosition = new Vector2(UnityEngine.Random.Range(_minCoordinates.x, _maxCoordinates.x),
            UnityEngine.Random.Range(_minCoordinates.y, _maxCoordinates.y));
        particleObject.Reset();
        particleObject.Play();
    }
    
    /// <summary>
    /// Starts every particle in the same frame; the random 0–2 second wait comes after all starts
    /// and is the coroutine's last step.
    /// </summary>
    private IEnumerator RunParticlesSystem()
    {
        for (int i = 0; i < _particles.Count; i++)
        {
            updateParticleSystem(_particles[i]);
        }

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 2.0f));
    }

    /// <summary>
    /// Needs at least one entry in _itemsData, since index 0 is read for the description text.
    /// </summary>
    private void SetUpPanelView()
    {
        if (!_container.HasBinding<QuestCompleteRewardItem>())
        {
            _container.Bind<QuestCompleteRewardItem>().FromComponentInNewPrefab(_rewardItemPrefab).AsTransient();
        }
        
        if (!_container.HasBinding<QuestCompleteItemName>())
        {
            _container.Bind<QuestCompleteItemName>().FromComponentInNewPrefab(_itemNamePrefab).AsTransient();
        }
        
        // The description is shown only for exactly one quest; with several, the text is still set
        // but hidden, and the layout is centered.
        _descriptionText.gameObject.SetActive(_itemsData.Count == 1);
        _descriptionText.text = _itemsData[0].RewardDescription;
        _descriptionVerticalLayout.childAlignment = _itemsData.Count > 1 ? TextAnchor.MiddleCenter : TextAnchor.UpperCenter;

        List<QuestRewardInfo> rewardsMinData = new List<QuestRewardInfo>();
        for (int j = 0; j < _itemsData.Count; j++)
        {
            var questCompleteRewardData = _itemsData[j];
            InitItemNames(questCompleteRewardData);
            
            for (int i = 0; i < questCompleteRewardData.QuestRewardData.Count; i++)
            {
                QuestRewardInfo rewardItem = questCompleteRewardData.QuestRewardData[i];

                // Rewards are merged by sprite. Quest A giving 50 with sprite S and quest B giving
                // 30 with the same S yield one row showing 80.
                var tmp = rewardsMinData.Find(x => x.RewardSprite == rewardItem.RewardSprite);
                if (tmp != null)
                {
                    tmp.RewardAmount += rewardItem.RewardAmount;
                }
                else
                {
                    rewardsMinData.Add(rewardItem);
                }
            }
        }
        
        // One reward row per distinct sprite, in the order each sprite was first seen.
        for (int i = 0; i < rewardsMinData.Count; i++)
        {
            InitRewardItem(rewardsMinData[i]);
        }
    }

    /// <summary>
    /// Each Resolve on the transient binding creates a new prefab instance. Scale and local
    /// position are reset after reparenting, so the row sits at the holder's origin with unit
    /// scale.
    /// </summary>
    private void InitRewardItem(QuestRewardInfo itemData)
    {
        GameObject rewardItem = _container.Resolve<QuestCompleteRewardItem>().gameObject;
        rewardItem.transform.SetParent(_rewardsHolder);
        rewardItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        rewardItem.transform.localPosition = Vector3.zero;
            
        rewardItem.GetComponent<QuestCompleteRewardItem>()
            .InitQuestCompleteRewardItem(itemData.RewardAmount.ToString(), itemData.RewardSprite);
    }
    
    /// <summary>
    /// One name row per quest, built the same way as a reward row.
    /// </summary>
    private void InitItemNames(QuestCompleteRewardData itemData)
    {
        GameObject itemName = _container.Resolve<QuestCompleteItemName>().gameObject;
        itemName.transform.SetParent(_itemNamesHolder);
        itemName.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        itemName.transform.localPosition = Vector3.zero;
            
        itemName.GetComponent<QuestCompleteItemName>()
            .InitQuestCompleteItemName(itemData.RewardName);
    }

    /// <summary>
    /// Removes every binding this view adds, so a later popup can bind its own prefabs; the
    /// particle bindings carry ids, so they are removed with UnbindId.
    /// </summary>
    public void OnDestroy()
    {
        _container.Unbind<QuestCompleteRewardItem>();
        _container.Unbind<QuestCompleteItemName>();
        _container.UnbindId<ParticleCompleteTrigger>("particle0");
        _container.UnbindId<ParticleCompleteTrigger>("particle1");
        _container.UnbindId<ParticleCompleteTrigger>("particle2");
    }
}
