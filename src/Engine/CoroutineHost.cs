/*
 * MonoBehaviour that exposes Unity's coroutine start and stop calls through ICoroutineHost via
 * explicit interface members. This lets plain service classes run coroutines, which then live and
 * stop with this component's GameObject.
 */
using System.Collections;
using UnityEngine;

namespace Engine
{
    public class CoroutineHost : MonoBehaviour, ICoroutineHost
    {
        Coroutine ICoroutineHost.StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        void ICoroutineHost.StopCoroutine(Coroutine routine)
        {
            StopCoroutine(routine);
        }

        void ICoroutineHost.StopCoroutine(IEnumerator routine)
        {
            StopCoroutine(routine);
        }

        void ICoroutineHost.StopAllCoroutines()
        {
            StopAllCoroutines();
        }
    }
}
