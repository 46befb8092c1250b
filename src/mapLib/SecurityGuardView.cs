/*
 * Relays a security guard's release clicks and its "_open" and "_closed" animation frame labels to
 * optional callbacks. Unset callbacks and other labels are skipped.
 */
using System;
using Animations;
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Animator = UnityEngine.Animator;

namespace mapLib
{
    public class SecurityGuardView : MonoBehaviour
    {
        public Action OnClick;
        public Action OnCloseAnimationComplete;
        public Action OnOpenAnimationComplete;
        public AnimatorControllerHelper animator;
        public GameObject tooltipPanel;
        public Text tooltipLabel;
        public Text unlockPriceLabel;
        public GameObject GuardTouchArea;
        
        /// <summary>
        /// Fires OnClick on pointer release only.
        /// </summary>
        public void OnClickHandler(bool isDown, PointerEventData eventData, object passedObject)
        {
            if (!isDown && OnClick != null)
                OnClick();
        }

        /// <summary>
        /// Frame labels other than "_open" and "_closed" are ignored.
        /// </summary>
        public void OnEnterFrameHandler(string frameLabel)
        {
            switch (frameLabel)
            {
                case "_open":
                {
                    if (OnOpenAnimationComplete != null)
                        OnOpenAnimationComplete();
                    break;
                }
                case "_closed":
                {
                    if (OnCloseAnimationComplete != null)
                        OnCloseAnimationComplete();
                    break;
                }    
            }
        }
    }
}
