/*
 * Grants a served client's reward and plays its on-screen pickup. The constructor builds an empty
 * root object, starts a timer and attaches click handlers to an optional extra clip and to the
 * tips icon; the timer or either click calls finish. finish credits the gold and tips, stops the
 * timer, hides the root and creates a TRewardInf popup. When that popup completes it calls free,
 * which destroys the root and reports the first dish and the tips to the caller.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.Time;
using kitchenLib;
using sound;
using utils;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace rewardLib {
    public class TReward {
        private readonly DiContainer _container;
        private readonly TSounds _tSounds;
        private readonly mwUtils _mwutils;
        private readonly ITimersManager _timersManager;

        /// <summary>
        /// Root transform that the icon clips are parented under; TRewardInf also reads its
        /// position to place the popup.
        /// </summary>
        public Transform movieClip {
            get {
                return _gameObject.transform;
            }
        }

        private const int _ANIMATION_WAIT_TIME = 0;

        private List<DishXmlData> _items;

        private Action<CompleteResult> _onComplete;

        public struct CompleteResult {
            public DishXmlData target;
            public int money;
        }

        private Timer timer;

        private TRewardInf rewInf;

        private GameObject _gameObject;

        private int _tips;
        private int _gold;

        /// <summary>
        /// Sum credited to coins and kitchen gold, computed once in the constructor; for example
        /// tips 3 and gold 10 give 13.
        /// </summary>
        private int _allGold;

        /// <param name="tips">Чаевые</param>
        /// <param name="gold">Золото</param>
        public TReward(List<DishXmlData> items, int tips, int gold, Action<CompleteResult> onComplete, DiContainer container, string addedMovieName = "") {
            _container = container;
            _items = items;
            _onComplete = onComplete;
            _tips = tips;
            _gold = gold;
            _allGold = _tips + _gold;

            _tSounds = _container.Resolve<TSounds>();
            _mwutils = _container.Resolve<mwUtils>();
            ITimersManager manager = container.Resolve<ITimersManager>();

            _gameObject = new GameObject("TReward");

            // The timer's onTimer calls finish, so the reward is collected when it fires even
            // without a click.
            timer = manager.createTimer(_ANIMATION_WAIT_TIME);
            timer.onTimer += finish;
            timer.start();

            if (!string.IsNullOrEmpty(addedMovieName)) {
                Transform addMovieTransform = _mwutils.findMovieClip(addedMovieName);
                addMovieTransform.SetParent(movieClip);

                // After reparenting, the added clip is shifted to x plus 25 and y minus 5 from its
                // found local position.
                addMovieTransform.localPosition = new Vector3(addMovieTransform.localPosition.x + 25, addMovieTransform.localPosition.y - 5);
                addMovieTransform.gameObject.AddComponent<ClickReciever>().onClick.AddListener(
                    (down, data, obj) => {
                        if (down) {
                            finish();
                        }
                }
                );
            }

            Transform tipsIconTransform = _mwutils.findMovieClip("TipsIcon");
            tipsIconTransform.gameObject.tag = "TutorObject";
            tipsIconTransform.SetParent(movieClip);
            // The icon is placed at minus a third of its width and minus two thirds of its height
            // from the root. SetAsFirstSibling then puts it first among the root's children, which
            // in Unity UI draws it behind the others.
            tipsIconTransform.localPosition = new Vector3(-RectTransformUtils.GetWidth(tipsIconTransform) / 3f, -RectTransformUtils.GetHeight(tipsIconTransform) / 1.5f);
            tipsIconTransform.SetAsFirstSibling();
            tipsIconTransform.gameObject.AddComponent<ClickReciever>().onClick.AddListener(
                (down, data, obj) => {
                    if (down) {
                        finish();
                    }
            }
            );
        }

        /// <summary>
        /// Reached through TRewardInf.onCompleted. It reads _items[0], so items must hold at least
        /// one entry, and the result carries only the tips, not the gold.
        /// </summary>
        public void free() {
            stopEvents();
            UnityEngine.Object.Destroy(_gameObject);
            if (_onComplete != null) {
                _onComplete(new CompleteResult {target = _items[0], money = _tips});
            }
        }

        private void stopEvents() {
            if (timer != null) {
                timer.onTimer -= finish;
                timer.stop();
                timer = null;
            }
        }

        /// <summary>
        /// The defaulted parameter lets one method serve both the timer event and the parameterless
        /// click handlers. While the game is paused it restarts the timer and returns without
        /// granting anything, so the grant is retried on a later tick.
        /// </summary>
        private void finish(TimerEvent type = TimerEvent.TIMER) {
            if (app.Game.instance.paused) {
                if (timer != null) {
                    timer.stop();
                    timer.start();
                }
                return;
            }

            TKitchen.progress.coins += _allGold;
            TKitchen.progress.tips += _tips;
            TKitchen.progress.clients++;

            _tSounds.PlaySound(SoundConstants.MONEY_PICKUP);

            // The timer is detached before the popup is created, so a later tick cannot grant the
            // reward a second time.
            stopEvents();
            if (TKitchen.instance != null) {
                TKitchen.instance.gold += _allGold;
            }


            rewInf = new TRewardInf(this, _gold, _tips, _container.Resolve<app.ILibrary>(), _container.Resolve<Engine.Localization.ILocalization>());
            rewInf.onCompleted += free;
            if (TKitchen.instance != null) {
                TAddAnimation.addAnimations(_mwutils, "picMoneyOne", movieClip, TKitchen.instance.KitchenView.heart_progress_gold_mc, 5, TKitchen.instance.KitchenView.UI);
            }
            
            // Deactivating the root also deactivates the clickable icons parented under it, so
            // they no longer call finish.
            _gameObject.SetActive(false);
        }
    }
}
