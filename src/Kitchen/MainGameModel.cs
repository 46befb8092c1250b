/*
 * Feeds the in-game HUD. init starts one shared coroutine that reads the running kitchen and timer
 * every half second. It writes gold, happiness, gold progress, men, timer text and timer progress
 * into properties, and each property raises OnChanged with its field name when its value changes.
 * Reaching a gold threshold queues a star reward animation on the user and signals
 * "rewardAnimations". The user's change event brings this back to CheckRewardAnimation, which
 * plays each star at its transform and sets levelStar0–2 when it finishes.
 */
using System.Collections.Generic;
using Animations;

namespace Kitchen
{
    using System;
    using System.Collections;
    using app;
    using kitchenLib;
    using mapLib;
    using Models;
    using Engine;
    using sound;
    using UnityEngine;
    using Zenject;
    using utils;
    
    public class MainGameModel : IMainGameModel
    {
        private IUIManager _uiManager;

        private readonly ICoroutineHost _coroutineHost;
        private readonly TSounds _tSounds;
        private readonly IMUser _user;
        private readonly RewardsAnimationHelper _rewardsAnimationHelper;

        /// <summary>
        /// Static, so the polling coroutine is shared by all instances; init stops the previous one
        /// so that only one loop runs at a time.
        /// </summary>
        private static Coroutine progressCoroutine; 

        /// <summary>
        /// Starting HUD strings, shown until the setters replace them.
        /// </summary>
        private string _levelMenLost = "0 / 0";
        private string _essentialDish = "0 / 0";
        private string _levelTimer = "0";

        private Transform[] _starTransforms;

        /// <summary>
        /// Per-instance flags for star thresholds already granted, so each star is queued and its
        /// sound played at most once per model.
        /// </summary>
        private bool isStarReceived0;
        private bool isStarReceived1;
        private bool isStarReceived2;
        
        public MainGameModel(IUIManager uiManager, ICoroutineHost coroutineHost, TSounds tSounds, IMUser user, RewardsAnimationHelper rewardsAnimationHelper)
        {
            _uiManager = uiManager;
            _coroutineHost = coroutineHost;
            _tSounds = tSounds;
            _user = user;
            _rewardsAnimationHelper = rewardsAnimationHelper;
        }
        

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
            // Stopping the old coroutine first keeps a second init or a new model from leaving two
            // loops writing to the HUD.
            if (progressCoroutine != null)
            {
                _coroutineHost.StopCoroutine(progressCoroutine);
            }
            
            // Resetting through the setters raises OnChanged for any star that was shown before.
            levelStar0 = levelStar1 = levelStar2 = false;
            progressCoroutine = _coroutineHost.StartCoroutine(progressListener());
            // Subscribes to the user so that queued reward animations come back through
            // OnUserChange; destroy removes this handler.
            _user.OnChanged += OnUserChange;
        }

        private void OnUserChange(string field, object oldValue, object newValue)
        {
            // Only the rewardAnimations field matters here; every other user change is ignored.
            if (field == "rewardAnimations")
            {
                CheckRewardAnimation();
            }
        }

        private void CheckRewardAnimation()
        {
            // Walks a copy of the user's queue, so updates made later by the finish callbacks do
            // not change the list being iterated.
            List<RewardAnimationStruct> list = new List<RewardAnimationStruct>(_user.RewardAnimations);
            
            for (int i = 0; i < list.Count; i++)
            {
                // Declared inside the loop, so each callback captures its own entry.
                RewardAnimationStruct rewardAnimation = list[i];

                // Each star animates at its own transform, so InitStarTransforms must have
                // supplied at least three before this runs; other reward types are skipped.
                switch (rewardAnimation.RewardType)
                {
                    case RewardAnimationType.IngameStar0:
                        _rewardsAnimationHelper.AddIngameRewardAnimation(new RewardAnimationData()
                        {
                            RewardType = rewardAnimation.RewardType,
                            ParentHolder = _starTransforms[0],
                            Time = 1f,
                            FinishCallback = ()=>
                            {
                                // On finish, the HUD star is switched on and the entry is passed
                                // back to the user with the flag true.
                                levelStar0 = true;
                                _user.UpdateRewardAnimations(rewardAnimation, true);
                            }
                        });
                        break;
                    case RewardAnimationType.IngameStar1:
                        _rewardsAnimationHelper.AddIngameRewardAnimation(new RewardAnimationData()
                        {
                            RewardType = rewardAnimation.RewardType,
                            ParentHolder = _starTransforms[1],
                            Time = 1f,
                            FinishCallback = ()=>
                            {
                                levelStar1 = true;
                                _user.UpdateRewardAnimations(rewardAnimation, true);
                            }
                        });
                        break;
                    case RewardAnimationType.IngameStar2:
                        _rewardsAnimationHelper.AddIngameRewardAnimation(new RewardAnimationData()
                        {
                            RewardType = rewardAnimation.RewardType,
                            ParentHolder = _starTransforms[2],
                            Time = 1f,
                            FinishCallback = ()=>
                            {
                                levelStar2 = true;
                                _user.UpdateRewardAnimations(rewardAnimation, true);
                            }
                        });
                        break;
                }
            }
        }

        public void closeByTap()
        {
        }

        private IEnumerator progressListener()
        {
            // One WaitForSeconds object is reused for every half-second wait.
            var waiter = new  WaitForSeconds(0.5f);
            while (true)
            {
                var kitchen = TKitchen.instance;
                // With no kitchen the loop just waits and tries again; it never ends on its own
                // and stops only through StopCoroutine in a later init.
                if (kitchen != null)
                {
                    // Gold and stars are only updated while the kitchen is not paused and has
                    // progress.
                    if (!kitchen.paused && TKitchen.progress != null)
                    {
                        levelGold = TKitchen.progress.coins;
                        calculateLevelStarsData();
                    }

                    // During a hearts blast, the blast's own progress drives happiness. Otherwise
                    // happiness is HP over max HP clamped to 0–1, e.g. 3 of 4 gives 0.75. A max of
                    // 0 keeps the last value instead of dividing by zero.
                    if (kitchen.isHeartsBlastActive)
                    {
                        levelHappiness = kitchen.heartsProgress;
                    }
                    else if (kitchen.maxHpCount != 0)
                    {
                        levelHappiness = Mathf.Clamp01((float)kitchen.hpCount / kitchen.maxHpCount);
                    }

                    if (kitchen.loc != null)
                    {
                        // Gold progress is measured against the third star threshold in floating
                        // point and is not clamped, e.g. 150 gold against 300 gives 0.5 and 450
                        // gives 1.5.
                        levelGoldProgress = (float) levelGold / kitchen.loc.location.goldForStar3;
                    }
                    else
                    {
                        levelGoldProgress = 0;
                    }

                    // The men count and the timer only update while a timer window exists.
                    if (TTimeCounter.win != null)
                    {
                        levelMen = kitchen.mansCount;
                        // timeLeft is divided by 1000 and set against time; e.g. time 120 and
                        // timeLeft 90000 give 90 left, a timer text for 120 - 90 = 30, and
                        // progress 0.75, which falls as time runs out.
                        var timeLeft = TTimeCounter.win.timeLeft / 1000;
                        levelTimer = DateFormater.secToTimeString(TTimeCounter.win.time - timeLeft, ":");
                        levelTimerProgress = (float)timeLeft / (float)TTimeCounter.win.time;
                    }
                }

                yield return waiter;
            }
        }

        private void calculateLevelStarsData()
        {
            // Without a location there are no thresholds, so no stars are checked.
            if (TKitchen.instance.loc == null)
            {
                return;
            }
        
            MLocation location = TKitchen.instance.loc.location;

            bool isAnyStarReceived = false;

            // Thresholds are checked independently, so one poll can grant several stars; e.g. with
            // thresholds 100, 200 and 300, gold of 250 grants stars 0 and 1 together and plays
            // both sounds.
            if (!isStarReceived0 && levelGold >= location.goldForStar1)
            {
                isAnyStarReceived = true;
                isStarReceived0 = true;
                _user.UpdateRewardAnimations(new RewardAnimationStruct() { RewardType = RewardAnimationType.IngameStar0 });
                _tSounds.PlaySound(SoundConstants.STAR_1);
            }
        
            if (!isStarReceived1 && levelGold >= location.goldForStar2)
            {
                isAnyStarReceived = true;
                isStarReceived1 = true;
                _user.UpdateRewardAnimations(new RewardAnimationStruct() { RewardType = RewardAnimationType.IngameStar1 });
                _tSounds.PlaySound(SoundConstants.STAR_2);
            
            }
        
            if (!isStarReceived2 && levelGold >= location.goldForStar3)
            {
                isAnyStarReceived = true;
                isStarReceived2 = true;
                _user.UpdateRewardAnimations(new RewardAnimationStruct() { RewardType = RewardAnimationType.IngameStar2 });
                _tSounds.PlaySound(SoundConstants.STAR_3);
            }

            // The user's change is raised once for all stars granted in this pass, and that leads
            // back to CheckRewardAnimation.
            if (isAnyStarReceived)
            {
                WindowModelHelper.safeCall(_user.OnChanged, "rewardAnimations", null, null);
            }
        }

        private StartKitchenData _startData;

        public const string field_startData = "startData";

        /// <summary>
        /// The setter raises no event; InitModule publishes startData when the presenter should
        /// show the kitchen.
        /// </summary>
        public StartKitchenData startData
        {
            get { return _startData; }
            set
            {
                _startData = value;
            }
        }

        private bool _isPaused;

        public const string field_isPaused = "isPaused";

        /// <summary>
        /// Unlike the other properties, isPaused raises OnChanged on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public bool isPaused
        {
            get { return _isPaused; }
            set
            {
                var prevValue = _isPaused;
                _isPaused = value;
                WindowModelHelper.safeCall(OnChanged, field_isPaused, prevValue, _isPaused);
            }
        }

        private int _levelGold;

        public const string field_levelGold = "levelGold";

        /// <summary>
        /// This setter and the ones after it raise OnChanged only when the new value differs,
        /// passing the old and new values; float fields compare exactly.
        /// </summary>
        public int levelGold
        {
            get { return _levelGold; }
            set
            {
                if (_levelGold != value)
                {
                    var prevValue = _levelGold;
                    _levelGold = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelGold, prevValue, _levelGold);
                }
            }
        }

        private int _levelMen;

        public const string field_levelMen = "levelMen";

        public int levelMen
        {
            get { return _levelMen; }
            set
            {
                if (_levelMen != value)
                {
                    var prevValue = _levelMen;
                    _levelMen = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelMen, prevValue, _levelMen);
                }
            }
        }

        /// <summary>
        /// Nothing in this class assigns levelMenLost or essentialDish, so they keep "0 / 0" until
        /// they are set from outside.
        /// </summary>
        public string levelMenLost
        {
            get { return _levelMenLost; }
            set
            {
                if (_levelMenLost != value)
                {
                    var prevValue = _levelMenLost;
                    _levelMenLost = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelMenLost, prevValue, _levelMenLost);
                }
            }
        }

        public const string field_levelMenLost = "levelMenLost";
        public const string field_levelEssentialDish = "essentialDish";

        public string essentialDish
        {
            get { return _essentialDish; }
            set
            {
                if (_essentialDish != value)
                {
                    var prevValue = _essentialDish;
                    _essentialDish = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelEssentialDish, prevValue, _essentialDish);
                }
            }
        }

        public const string field_levelTimer = "levelTimer";


        public string levelTimer
        {
            get { return _levelTimer; }
            set
            {
                if (_levelTimer != value)
                {
                    var prevValue = _levelTimer;
                    _levelTimer = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelTimer, prevValue, _levelTimer);
                }
            }
        }

        private float _levelTimerProgress;

        public const string field_levelTimerProgress = "levelTimerProgress";

        public float levelTimerProgress
        {
            get { return _levelTimerProgress; }
            set
            {
                if (_levelTimerProgress != value)
                {
                    var prevValue = _levelTimerProgress;
                    _levelTimerProgress = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelTimerProgress, prevValue, _levelTimerProgress);
                }
            }
        }

        private bool _levelStar0;

        public const string field_levelStar0 = "levelStar0";

        /// <summary>
        /// The star flags are switched on by animation finish callbacks and reset to false by init.
        /// </summary>
        public bool levelStar0
        {
            get { return _levelStar0; }
            set
            {
                if (_levelStar0 != value)
                {
                    var prevValue = _levelStar0;
                    _levelStar0 = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelStar0, prevValue, _levelStar0);
                }
            }
        }

        private bool _levelStar1;

        public const string field_levelStar1 = "levelStar1";

        public bool levelStar1
        {
            get { return _levelStar1; }
            set
            {
                if (_levelStar1 != value)
                {
                    var prevValue = _levelStar1;
                    _levelStar1 = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelStar1, prevValue, _levelStar1);
                }
            }
        }

        private bool _levelStar2;

        public const string field_levelStar2 = "levelStar2";

        public bool levelStar2
        {
            get { return _levelStar2; }
            set
            {
                if (_levelStar2 != value)
                {
                    var prevValue = _levelStar2;
                    _levelStar2 = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelStar2, prevValue, _levelStar2);
                }
            }
        }

        private float _levelHappiness;

        public const string field_levelHappiness = "levelHappiness";

        public float levelHappiness
        {
            get { return _levelHappiness; }
            set
            {
                if (_levelHappiness != value)
                {
                    var prevValue = _levelHappiness;
                    _levelHappiness = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelHappiness, prevValue, _levelHappiness);
                }
            }
        }

        private float _levelGoldProgress;

        public const string field_levelGoldProgress = "levelGoldProgress";

        public float levelGoldProgress
        {
            get { return _levelGoldProgress; }
            set
            {
                if (_levelGoldProgress != value)
                {
                    var prevValue = _levelGoldProgress;
                    _levelGoldProgress = value;
                    WindowModelHelper.safeCall(OnChanged, field_levelGoldProgress, prevValue, _levelGoldProgress);
                }
            }
        }

        /// <summary>
        /// Opens the pause window with this model as its data and marks the HUD paused; with no
        /// running kitchen it does nothing. The kitchen's own paused flag is left unchanged here.
        /// </summary>
        public void pause()
        {
            if (TKitchen.instance == null)
            {
                return;
            }

            _uiManager
                .showWindow(typeof(PauseWindow))
                .setData(this);

            isPaused = true;
        }

        public void setApplicationPause(bool pause)
        {
            // While the player has paused and the pause window is open, application pause changes
            // are ignored, so returning to the app does not resume a game the player paused.
            if (IsApplicationPausedBeforeSleep())
            {
                return;
            }
        
            if (TKitchen.instance != null)
            {
                // Otherwise the kitchen, the game and the HUD all take the new pause state.
                TKitchen.instance.paused = pause;
            }

            isPaused = Game.instance.paused = pause;
        }

        private bool IsApplicationPausedBeforeSleep()
        {
            return isPaused && _uiManager.findWindow(typeof(PauseWindow)) != null;
        }

        public void kitchenFinished(KitchenResult kitchenResult)
        {
            // The finished kitchen result is sent to the UI manager as this window's result.
            _uiManager.sendWindowResult(this, kitchenResult);
        }

        /// <summary>
        /// Raising startData here lets the presenter show the kitchen with the data stored earlier
        /// by data.
        /// </summary>
        public void InitModule()
        {
            WindowModelHelper.safeCall(OnChanged, field_startData, null, _startData);
        }

        /// <summary>
        /// The presenter sets this to true once initialization succeeds; nothing in this class
        /// reads it.
        /// </summary>
        public bool initialized { get; set; }

        public void InitStarTransforms(Transform[] transforms)
        {
            _starTransforms = transforms;
        }

        public void data(object data)
        {
            // The cast throws if the object is not StartKitchenData; the value is stored without
            // raising any event.
            _startData = (StartKitchenData)data;
        }

        public void destroy()
        {
            // Only the user subscription is removed here; the shared polling coroutine runs until
            // a later init stops it.
            _user.OnChanged -= OnUserChange;
        }
    }
}
