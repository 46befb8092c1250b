/*
 * Passes a tutorial click through a mask to the object beneath it. On pointer down and up, it
 * checks that the ray hit an object tagged with the aim tag. It then raycasts all UI at that
 * position and takes the first result tagged as a tutor object. On pointer up it also sends the
 * configured method name upwards from that object and raises OnClick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace tutorialLib
{
    public class TutorialMaskView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] protected string _tutorObjectTag = "TutorObject";
        [SerializeField] protected string _tutorAimTag = "TutorAim";
        [SerializeField] Image outline;
        [SerializeField] Image mask;
        /// <summary>
        /// Setting this to null or empty skips SendMessageUpwards, but OnClick is still raised.
        /// </summary>
        [SerializeField] private string onClickMethodName = "OnPointerClick";

        public UnityEvent OnClick;

        protected PointerEventData _checkPointer;
        protected GameObject _currentObject;
        protected RectTransform _rtransform;

        public RectTransform Rtransform { get { return _rtransform; } }


        private void Awake()
        {
            _checkPointer = new PointerEventData(null);
            _rtransform = _rtransform ?? gameObject.GetComponent<RectTransform>();
        }

        public GameObject CurrentObject { get { return _currentObject; } }
        public Image Outline { get { return outline; } }
        public Image Mask { get { return mask; } }
        public string OnClickMethodName { get { return onClickMethodName; } set { onClickMethodName = value; } }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            GetTargetRayCastResult(eventData);
        }

        protected bool GetTargetRayCastResult(PointerEventData eventData)
        {
            if (eventData.pointerCurrentRaycast.gameObject != null)
            {
                if (eventData.pointerCurrentRaycast.gameObject.CompareTag(_tutorAimTag))
                {
                    // The incoming event data itself is reused, so its pointerPress is overwritten
                    // with the object found below.
                    _checkPointer = eventData;
                    _checkPointer.position = eventData.position;
					var raycastResult = new List<RaycastResult>();
                    EventSystem.current.RaycastAll(_checkPointer, raycastResult);
                    // Results are taken in the order EventSystem returns them, and the first
                    // tagged match wins. If nothing matches, _currentObject keeps its earlier
                    // value and false is returned.
                    foreach (RaycastResult it in raycastResult)
                    {
                        if ((it.gameObject != null) && (it.gameObject.CompareTag(_tutorObjectTag)))
                        {
                            _checkPointer.pointerPress = it.gameObject;
                            _currentObject = it.gameObject;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (!GetTargetRayCastResult(eventData))
                return;
            if (_currentObject == null)
                return;

            if (!string.IsNullOrEmpty(onClickMethodName))
            {
                // DontRequireReceiver means nothing fails when neither the object nor its parents
                // has a component with that method.
                _currentObject.SendMessageUpwards(OnClickMethodName, _checkPointer, SendMessageOptions.DontRequireReceiver);
            }
            OnClick.Invoke();
        }
    }
}
