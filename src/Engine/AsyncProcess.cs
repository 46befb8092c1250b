/*
 * Mutable handle that loaders fill in as work advances: progress, done flag, error text and
 * result.
 */
using System;
using UnityEngine;

namespace Engine
{
    public class AsyncProcess
    {
        public float progress;
        public bool isDone;
        public string error;
        public System.Object result;
    }
}
