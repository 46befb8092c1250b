/*
 * Declares resource loading by path. The untyped, typed, text and asynchronous loads each have a
 * second overload that takes an AssetBundle. The asynchronous loads and loadFromWeb return an
 * AsyncProcess and call back when it completes.
 */
using System;
using UnityEngine;

namespace Engine
{
    public interface IResourceLoader
    {
        UnityEngine.Object load(string path);
        T load<T>(string path) where T : UnityEngine.Object;
        string loadText(string path);
        string loadText(string path, AssetBundle bundle);
        UnityEngine.Object load(string path, AssetBundle bundle);
        T load<T>(string path, AssetBundle bundle) where T : UnityEngine.Object;
        AsyncProcess loadAsync(string path, Action<AsyncProcess> onCompleted);
        AsyncProcess loadAsync(string path, AssetBundle bundle, Action<AsyncProcess> onCompleted);
        AsyncProcess loadFromWeb(string url, Action<AsyncProcess> onCompleted);
    }
}
