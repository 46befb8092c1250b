/*
 * Animator-backed chest view. It plays named states, runs a one-shot callback when the "open_end"
 * frame label arrives, shows the quantity in a text field and raises onClick on mouse release.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace rewardLib {
    public class TRewardChestView : MonoBehaviour {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Text text;
        private Action OnAnimationCompleteCallback;

        /// <summary>
        /// The callback is cleared after running, so it fires once per gotoAndPlay.
        /// </summary>
        public void OnEnterFrameHandler(string frameLabel) {
            if (frameLabel == "open_end" && OnAnimationCompleteCallback != null) {
                OnAnimationCompleteCallback();
                OnAnimationCompleteCallback = null;
            }
        }

        /// <summary>
        /// Replaces any callback still pending from an earlier call.
        /// </summary>
        public void gotoAndPlay(string animState, Action onFinished = null) {
            OnAnimationCompleteCallback = onFinished;
            animator.Play(animState);
        }

        public void gotoAndStop(string anim) {
            animator.Play(anim);
        }

        public void stop() {
            animator.StopPlayback();
        }

        public Action onClick;

        public const string field_quantity = "quantity";
        private int _quantity = 0;
        public int quantity {
            get {
                return _quantity;
            }
            set {
                // Equal values are skipped, so setting 0 on a fresh view leaves the text
                // unchanged.
                if (_quantity == value) return;
                int old = _quantity;
                _quantity = value;
                OnChanged(field_quantity, old, _quantity);
            }
        }

        private void OnChanged(string fieldQuantity, int old, int cur) {
            if (text != null) {
                text.text = cur.ToString();
            }
        }

        /// <summary>
        /// Unity calls this when the mouse is released over the object's collider.
        /// </summary>
        private void OnMouseUp() {
            if (onClick != null) {
                onClick();
            }
        }
    }
}
