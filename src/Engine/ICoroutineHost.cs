/*
 * Lets non-MonoBehaviour code start and stop Unity coroutines, as RewardsAnimationHelper does for
 * its reward flights.
 */
using System.Collections;
using UnityEngine;

namespace Engine
{
    public interface ICoroutineHost
    {
        Coroutine StartCoroutine(IEnumerator routine);
        void StopCoroutine(Coroutine routine);
        void StopCoroutine(IEnumerator routine);
        void StopAllCoroutines();
    }
}
