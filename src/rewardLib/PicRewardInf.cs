/*
 * Holds the reward popup's money and tips labels and invokes onCompleted one and a half seconds
 * after Unity starts the component.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace rewardLib {
    public class PicRewardInf : MonoBehaviour {
        public Text money;
        public Text tips;

        public Action onCompleted;

        IEnumerator Start() {
            yield return new WaitForSeconds(1.5f);
            onCompleted();
        }
    }
}
