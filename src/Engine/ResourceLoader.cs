/*
 * Thin loader over Unity's Resources, AssetBundle and WWW APIs. The synchronous methods return the
 * object directly. The async methods return an AsyncProcess at once and give a wait coroutine to
 * the coroutine host; that coroutine copies the loaded asset into result and then calls the
 * optional callback. Resources paths have their file extension stripped, while paths inside a
 * bundle are used exactly as given.
 */
using System;
using UnityEngine;

namespace Engine
{
    public class ResourceLoader : IResourceLoader
    {
        private ICoroutineHost _coroutineHost;
        private ILog _log;

        public ResourceLoader(ICoroutineHost coroutineHost, ILog log)
        {
            _coroutineHost = coroutineHost;
            _log = log;
        }
        
        public UnityEngine.Object load(string path)
        {
            // Resources paths carry no file extension, so the extension is removed before the
            // lookup.
            return Resources.Load(Utils.removeFileExtension(path));
        }

        public T load<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(Utils.removeFileExtension(path));
        }

        public string loadText(string path)
        {
            var textAsset = Resources.Load<TextAsset>(Utils.removeFileExtension(path));

            if (textAsset == null) {
                _log.logErrorFormat("resource not found: path={0}", path);
                return null;
            }
            
            string text = textAsset.text;
            
            // The text is copied out first, so the returned string remains valid after the
            // TextAsset's memory is released.
            Resources.UnloadAsset(textAsset);

            return text;
        }

        public string loadText(string path, AssetBundle bundle)
        {
            // The bundle lookup uses the path as given, extension included. When the bundle has no
            // such TextAsset, the miss is logged and null is returned.
            var textAsset = bundle.LoadAsset<TextAsset>(path);

            if (textAsset == null) {
                _log.logErrorFormat("resource not found: path={0}", path);
                return null;
            }
            
            string text = textAsset.text;
            
            Resources.UnloadAsset(textAsset);

            return text;
        }

        public UnityEngine.Object load(string path, AssetBundle bundle)
        {
            return bundle.LoadAsset(path);
        }

        public T load<T>(string path, AssetBundle bundle) where T : UnityEngine.Object
        {
            return bundle.LoadAsset<T>(path);
        }

        public AsyncProcess loadAsync(string path, Action<AsyncProcess> onCompleted)
        {
            AsyncProcess res = new AsyncProcess();

            ResourceRequest rr = Resources.LoadAsync(Utils.removeFileExtension(path));

            // The callback copies the asset into result before the caller's callback runs, so that
            // callback already sees the loaded object.
            _coroutineHost.StartCoroutine(Utils.waitForAsyncOperation(rr, res, () =>
            {
                res.result = rr.asset;

                if (onCompleted != null)
                    onCompleted(res);
            }));

            return res;
        }

        public AsyncProcess loadAsync(string path, AssetBundle bundle, Action<AsyncProcess> onCompleted)
        {
            AsyncProcess res = new AsyncProcess();

            AssetBundleRequest abr = bundle.LoadAssetAsync(path);

            _coroutineHost.StartCoroutine(Utils.waitForAsyncOperation(abr, res, () =>
            {
                res.result = abr.asset;

                if (onCompleted != null)
                    onCompleted(res);
            }));

            return res;
        }

        public AsyncProcess loadFromWeb(string url, Action<AsyncProcess> onCompleted)
        {
            AsyncProcess res = new AsyncProcess();

            WWW www = new WWW(url);

            // Unlike the other async loads, this callback does not assign result. Whatever the
            // wait coroutine left there reaches the caller unchanged.
            _coroutineHost.StartCoroutine(Utils.waitForWWW(www, res, () =>
            {
                if (onCompleted != null)
                    onCompleted(res);
            }));

            return res;
        }
    }
}
