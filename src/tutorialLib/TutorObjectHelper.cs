/*
 * Tags its GameObject with the tag that TutorialMaskView searches for by default. It reports
 * readiness once Init has waited for the end of a frame plus an optional delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace tutorialLib
{
    public class TutorObjectHelper : MonoBehaviour
    {
        [System.NonSerialized]
        private bool _isReady;
        private bool _initStarted;

        public bool IsReady { get { return _isReady; } }

        void Awake()
        {
            gameObject.tag = "TutorObject";
        }

        public void Init(float initOnFrameTime)
        {
            // Only the first call counts: later calls are ignored even with a different time, and
            // IsReady stays false until the routine finishes.
            if (_initStarted)
                return;

            _initStarted = true;

            StartCoroutine(StartRoutine(initOnFrameTime));
        }

        IEnumerator StartRoutine(float initOnFrameTime)
        {
            yield return new WaitForEndOfFrame();
            // A time of zero or less skips the extra wait.
            if (initOnFrameTime > 0f)
                yield return new WaitForSeconds(initOnFrameTime);

            _isReady = true;
        }
    }
}
