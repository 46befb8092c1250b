/*
 * Drives the chef figure on the map: an idle animation, a one-time gift action and a speech
 * bubble. A click action snaps the gift box to the chef's hand every frame until an animation
 * event releases it. The box then grows fourfold as it flies to the screen centre and opens.
 * Animation frame labels arrive through OnEnterFrame and are turned into delayed invokes or
 * callbacks. The bubble is opened and closed through the "show" animator bool, and while it is
 * open it can play a question-mark sequence that grows and shrinks before its callback fires.
 */
using Animations;
using Engine;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DigitalRuby.Tween;

namespace mapLib
{
    public class ChefInMapView : MonoBehaviour
    {
        /// <summary>
        /// State keys passed to AnimatorControllerHelper.PlayCurrentAnimator.
        /// </summary>
        private const string ActionAnimKey = "action";
        private const string WaitAnimKey = "wait";
        /// <summary>
        /// The step, in seconds, between adding or removing question marks, and also the pause
        /// before the wait callback.
        /// </summary>
        private const float SignAppearInterval = 0.2f;

        public Action OnClick;
        public Action OnGiftAnimationComplete;

        [SerializeField]
        private AnimatorControllerHelper animator;
        [SerializeField]
        private Animator bubbleAnimator;
        [SerializeField]
        private Transform giftHandSnapPoint;
        [SerializeField]
        private Animator giftBoxAnimator;
        public Text bubbleText;

        private StringBuilder sbSign;
        private Action OnBubbleShow;
        private Action OnBubbleHided;
        private Action OnBubbleWaitComplete;
        private bool snapGiftToHands;
        private bool isInClickAction;
        /// <summary>
        /// Set by ShowBubble and used as the Invoke delay once the bubble-show frame label arrives.
        /// </summary>
        private float delayShowComplete;

        void Awake()
        {
            // The gift box stays hidden until Action activates it.
            giftBoxAnimator.gameObject.SetActive(false);
            animator.ResetAnimators();
            bubbleText.text = "";
            sbSign = new StringBuilder();
        }

        void OnDestroy()
        {
            snapGiftToHands = false;
            OnBubbleHided = null;
            OnBubbleShow = null;
            sbSign = null;
        }

        public void Idle()
        {
            // While a click action is in progress, idle requests are ignored so that the action
            // animation is not cut off.
            if (isInClickAction)
                return;
            animator.PlayCurrentAnimator(WaitAnimKey);
        }

        public void Action()
        {
            if (isInClickAction)
                return;
            isInClickAction = true;
            // From here on, Update moves the gift box to the hand point each frame until the
            // gift_throw_complete label clears this flag.
            snapGiftToHands = true;
            giftBoxAnimator.gameObject.SetActive(true);
            animator.PlayCurrentAnimator(ActionAnimKey);
        }

        void Update()
        {
            if (snapGiftToHands)
                giftBoxAnimator.transform.position = giftHandSnapPoint.position;
        }

        /// <summary>
        /// Maps animation frame labels to the next step. A thrown gift starts flying after 0.5 s,
        /// and a shown bubble calls OnBubbleShow after delayShowComplete. Hide and gift-open labels
        /// call their callbacks at once, and unknown labels do nothing.
        /// </summary>
        public void OnEnterFrame(string frameLabel)
        {
            if (frameLabel == "gift_throw_complete")
            {
                snapGiftToHands = false;
                // Invoke and CancelInvoke find methods by their string names in this class, so
                // renaming MoveGiftBoxToCenter, ShowSign, ShowRevertSign, OnBubbleShowComplete or
                // OnDelayBubbleWaitComplete without changing these strings silently stops those
                // steps.
                Invoke("MoveGiftBoxToCenter", 0.5f);
            }
            else if (frameLabel == "bubble_show_complete")
                Invoke("OnBubbleShowComplete", delayShowComplete);
            else if (frameLabel == "bubble_hide_complete")
                WindowModelHelper.Call(OnBubbleHided);
            else if (frameLabel == "gift_box_open_complete")
                WindowModelHelper.Call(OnGiftAnimationComplete);
        }

        public void OnClickHandler(bool isDown, PointerEventData eventData, object sender)
        {
            // Reacts on release only, and not while a click action runs.
            if (!isDown && !isInClickAction)
                WindowModelHelper.Call(OnClick);
        }

        public void HideBubble(Action hidecallback)
        {
            CancelInvoke("ShowSign");
            CancelInvoke("ShowRevertSign");
            OnBubbleWaitComplete = null;
            OnBubbleHided = hidecallback;
            // If the bubble is already hidden, the hide-complete path runs at once, so the
            // callback still fires without waiting for an animation.
            if (!bubbleAnimator.GetBool("show"))
                OnEnterFrame("bubble_hide_complete");
            else
                bubbleAnimator.SetBool("show", false);
        }

        public void ShowBubble(Action showcallback, float delay = 0.5f)
        {
            // A second show while the bubble is already visible is ignored, and its callback is
            // dropped.
            if (bubbleAnimator.GetBool("show"))
                return;
            MakeTextBubbleSmall();
            delayShowComplete = delay;
            CancelInvoke("ShowRevertSign");
            CancelInvoke("ShowSign");
            OnBubbleShow = showcallback;
            bubbleAnimator.SetBool("show", true);
        }

        public void Show3QuestionsBubble(Action callback)
        {
            bubbleText.text = "";
            OnBubbleWaitComplete = callback;
            // The marks only start if the bubble is already shown; otherwise only the text is
            // cleared and the callback is stored.
            if (bubbleAnimator.GetBool("show"))
            {
                sbSign.Length = 0;
                InvokeRepeating("ShowSign", 0, SignAppearInterval);
            }
        }

        private void OnBubbleShowComplete()
        {
            WindowModelHelper.Call(OnBubbleShow);
        }

        private void MakeTextBubbleBig()
        {
            bubbleText.resizeTextMaxSize = 30;
        }

        private void MakeTextBubbleSmall()
        {
            bubbleText.resizeTextMaxSize = 9;
        }

        private void ShowSign()
        {
            MakeTextBubbleBig();
            sbSign.Append('?');
            bubbleText.text = sbSign.ToString();
            // The switch happens when the length exceeds 3. The text therefore grows "?", "??",
            // "???", "????", and the reverse then starts at once with no delay.
            if (sbSign.Length > 3)
            {
                CancelInvoke("ShowSign");
                InvokeRepeating("ShowRevertSign", 0, SignAppearInterval);
            }
        }

        private void ShowRevertSign()
        {
            MakeTextBubbleBig();
            // Removes one mark per step, so "????" shrinks through "???", "??", "?" to empty.
            sbSign.Remove(sbSign.Length - 1, 1);
            bubbleText.text = sbSign.ToString();
            if (sbSign.Length == 0)
            {
                CancelInvoke("ShowRevertSign");

                // The wait callback fires one interval after the text empties.
                Invoke("OnDelayBubbleWaitComplete", SignAppearInterval);
            }
        }

        private void OnDelayBubbleWaitComplete()
        {
            WindowModelHelper.Call(OnBubbleWaitComplete);
        }

        private void MoveGiftBoxToCenter()
        {
            Vector3 startPos = giftBoxAnimator.transform.position;
            // Takes the screen centre in pixels and converts it with the main camera to the gift
            // box's world target.
            Vector3 resultPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            Vector3 startScale = giftBoxAnimator.transform.localScale;
            // Both tweens run for 0.8 s. Scale ends at four times its starting value.
            giftBoxAnimator.gameObject.Tween("MoveScale", startScale, startScale * 4, 0.8f, TweenScaleFunctions.Linear, (res) =>
            {
                giftBoxAnimator.transform.localScale = res.CurrentValue;
            });

            giftBoxAnimator.gameObject.Tween("flyToCenter", startPos, resultPos, 0.8f, TweenScaleFunctions.Linear, (res) =>
            {
                giftBoxAnimator.transform.position = res.CurrentValue;
            }, (res) =>
            {
                giftBoxAnimator.SetBool("open", true);
            });
        }

        public void StopAnimator()
        {
            animator.ResetAnimators();
        }
    }
}
