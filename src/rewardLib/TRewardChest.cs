/*
 * Spawns a clickable reward chest that grants guests, time or gold. The constructor fixes the
 * quantity, starts a repeating tick timer and plays the show animation; ticks switch the chest to
 * blinking and later free it unopened. A click stops the timer and plays the open animation with
 * finish as its callback. finish applies the reward by chest type and then frees the chest. free
 * unhooks the timer and the click, destroys the clip and removes the chest from
 * TGuest.rewardChests.
 */
using System;
using System.Xml;
using Engine;
using Engine.Time;
using kitchenLib;
using utils;
using UnityEngine;
using Zenject;

namespace rewardLib {
    public class TRewardChest {
        public const string ChestGoldType = "gold";
        public const string ChestTimeType = "time";
        public const string ChestGuestType = "guest";
        private const int TIMER_DURATION = 10; //seconds
        private const int TIMER_START_BLINK = 7; //seconds

        public Transform movieClip {
            get {
                return _chestClip.transform;
            }
        }
        private readonly DiContainer _container;
        private readonly IRandom _random;

        private int _quantity;
        private string _chestType = ChestGuestType;

        private TRewardChestView _chestClip;
        private Timer timer;

        /// <summary>
        /// Static, so the comma-separated rewards list from the game XML is split once and then
        /// reused by every gold chest.
        /// </summary>
        private static string[] scrollRewards;

        public TRewardChest(int value, string chestType, DiContainer container) {
            _container = container;
            _random = _container.Resolve<IRandom>();
            _quantity = value;
            _chestType = chestType;

            ITimersManager manager = container.Resolve<ITimersManager>();
            timer = manager.createTimer(1000, TIMER_DURATION);
            timer.onTimer += onTimer;
            timer.start();

            app.ILibrary library = _container.Resolve<app.ILibrary>();
            _chestClip = library.createMovieClip("RewardChest").GetComponent<TRewardChestView>();

            // Guest and time chests keep the passed value. A gold chest replaces it with one
            // randomly indexed entry of the scroll rewards, parsed with Int32.Parse, which throws
            // on a non-numeric entry.
            if (_chestType == ChestGuestType || _chestType == ChestTimeType) { }
            else if (_chestType == ChestGoldType) {
                if (scrollRewards == null) {
                    scrollRewards = app.Game.instance.gameXML["scroll"].attrAsString("rewards").Split(',');
                }
                int iRandom = _random.Range(0, scrollRewards.Length);
                _quantity = Int32.Parse(scrollRewards[iRandom]);
            }

            _chestClip.onClick += onClick;
            _chestClip.gotoAndPlay("show");
        }

        /// <summary>
        /// Reached from the timeout and from finish. The null checks, and nulling timer and
        /// _chestClip, let a repeated call skip work that is already done.
        /// </summary>
        public void free() {
            int index = kitchenLib.TGuest.rewardChests.IndexOf(this, 1);
            if (index != -1) {
                CollectionsAdapter.removeAllFrom(kitchenLib.TGuest.rewardChests, index);
            }

            if (timer != null) {
                timer.onTimer -= onTimer;
                timer.stop();
                timer = null;
            }

            if (_chestClip != null) {
                _chestClip.onClick -= onClick;
                GameObject.Destroy(_chestClip.gameObject);
                _chestClip = null;
            }
        }

        private void onTimer(TimerEvent evt) {
            // Resetting before starting makes the tick count begin again, so a pause restarts the
            // chest's whole lifetime rather than pausing it.
            if (TKitchen.instance != null && TKitchen.instance.paused) {
                timer.reset();
                timer.start();
                return;
            }

            // The equality test starts the blink on exactly the seventh tick; the chest is then
            // freed once currentCount reaches 10.
            if (timer.currentCount == TIMER_START_BLINK) {
                _chestClip.gotoAndStop("blink");
            }

            if (timer.currentCount >= TIMER_DURATION) {
                free();
            }
        }

        private void onClick() {
            if (TKitchen.instance != null && TKitchen.instance.paused) {
                return;
            }

            if (timer != null) {
                // The timer is stopped but kept, so free can still unhook it later, and the
                // timeout cannot free the chest while the open animation plays.
                timer.stop();
            }

            // Unhooking first means further clicks during the open animation cannot restart it.
            _chestClip.onClick -= onClick;
            // Set before playing so the view's label shows the amount inside the chest.
            _chestClip.quantity = _quantity;
            _chestClip.gotoAndPlay("open", finish);
        }

        private void finish() {
            _chestClip.stop();

            switch (_chestType) {
                // Guest chests add one guest per unit of quantity, time chests add the quantity to
                // the time counter, and gold chests add it to the kitchen gold, which needs a
                // kitchen instance.
                case ChestGuestType:
                    for (int i = 0; i < _quantity; i++) {
                        newGuest();
                    }
                    break;

                case ChestTimeType:
                    TTimeCounter.win.time += _quantity;
                    break;

                case ChestGoldType:
                    TKitchen.instance.gold += _quantity;
                    break;
            }

            free();
        }

        /// <summary>
        /// Picks a random client entry from the location XML. If it is a monster or unknown, a copy
        /// of the first such entry is appended and a slot at least one past TGuest.count is
        /// recorded in monsterAt or unknownAt. A random "man" entry is then cloned and appended in
        /// every case, and both client counters grow by one.
        /// </summary>
        private void newGuest() {
            int randomIndex = _random.Range(0, TKitchen.instance.xmlClientCount - 1);
            XmlElement mansXML = TKitchen.instance.locXML["mans"];
            XmlNode man = mansXML.ChildNodes[randomIndex].Clone();

            if (man.Name == "monster") {
                XmlNode xmlMonster = mansXML.findChild(x => x.Name == "monster").Clone();
                mansXML.AppendChild(xmlMonster);
                randomIndex = _random.Range(0, mansXML.attrAsInt("count")) + 1;
                TKitchen.instance.monsterAt.Add(kitchenLib.TGuest.count + randomIndex);
            }
            else if (man.Name == "unknown") {
                XmlNode xmlUnknown = mansXML.findChild(x => x.Name == "unknown").Clone();
                mansXML.AppendChild(xmlUnknown);
                randomIndex = _random.Range(0, mansXML.attrAsInt("count")) + 1;
                TKitchen.instance.unknownAt.Add(kitchenLib.TGuest.count + randomIndex);
            }

            randomIndex = _random.Range(0, TKitchen.instance.xmlClientCount - 1);
            XmlNode newMan = mansXML.getChildrenOfType("man")[randomIndex].Clone();
            mansXML.AppendChild(newMan);
            TKitchen.instance.xmlClientCount++;
            TKitchen.instance.mansCount++;
        }
    }
}
