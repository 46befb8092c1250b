/*
 * Pairs a scene object with a background sprite, marked serializable so Unity can store it.
 */
using System;
using UnityEngine;

namespace Kitchen
{
    [Serializable]
    public struct FailWindowData
    {
        public GameObject WindowDataHolder;
        public Sprite WindowBgSprite;
    }
}
