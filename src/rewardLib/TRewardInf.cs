/*
 * Shows the money and tips popup at a reward's position on the kitchen's reward layer. When
 * PicRewardInf completes, it destroys the popup and raises onCompleted, which TReward uses to free
 * itself.
 */
using System;
using app;
using Engine.Localization;
using kitchenLib;
using utils;
using UnityEngine;

namespace rewardLib {
    public class TRewardInf {
        public Transform picRewardInf;

        public Action onCompleted;

        private GameObject _gameObject;

        public TRewardInf(TReward reward, int money, int tips, ILibrary library, ILocalization localization) {

            // Without a kitchen instance no popup is built and nothing is subscribed, so
            // onCompleted is not raised from here.
            if (TKitchen.instance == null) {
                return;
            }


            picRewardInf = library.createMovieClip("PicRewardInf");
            _gameObject = picRewardInf.gameObject;

            var picRewardInfScript = picRewardInf.GetComponent<PicRewardInf>();
            picRewardInfScript.onCompleted += free;
            // For money 10 the label reads "+10" followed by the localized REWARD_MONEY text; zero
            // tips show NO_TIPS instead.
            picRewardInfScript.money.text = "+" + money + localization["REWARD_MONEY"];
            if (tips == 0) {
                picRewardInfScript.tips.text = localization["NO_TIPS"];
            }
            else {
                picRewardInfScript.tips.text = "+" + tips + localization["TIPS_COUNT"];
            }



            UnityAdapter.addChild(TKitchen.instance.KitchenView.rewardLayer, _gameObject.transform, false);
            _gameObject.transform.position = reward.movieClip.position;
        }

        private void free() {
            UnityEngine.Object.Destroy(_gameObject);
            if (onCompleted != null) {
                onCompleted();
            }
        }
    }
}
