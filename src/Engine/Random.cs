/*
 * IRandom adapter over UnityEngine.Random. The float overload can return either bound, while the
 * int overload never returns the upper bound.
 */
using System;
using UnityEngine;

namespace Engine
{
    public class Random : IRandom
    {
        public float Range(float from, float to)
        {
            return UnityEngine.Random.Range(from, to);
        }

        public int Range(int from, int to)
        {
            return UnityEngine.Random.Range(from, to);
        }
    }
}
