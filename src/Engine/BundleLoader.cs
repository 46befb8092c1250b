/*
 * Starts an asset bundle load on a coroutine host and returns an AsyncProcess at once. The
 * coroutine fills that handle in, turns the loaded object into an AssetBundle, and then runs the
 * optional callback.
 */
using System;
using UnityEngine;

namespace Engine
{
    public class BundleLoader : IBundleLoader
    {
        private ICoroutineHost _coroutineHost;

        public BundleLoader(ICoroutineHost coroutineHost)
        {
            _coroutineHost = coroutineHost;
        }

        public AsyncProcess loadAssetBundle(string path, int version, Action<AsyncProcess> onCompleted)
        {
            AsyncProcess res = new AsyncProcess();

            // Paths beginning with "http" (which also matches "https") go through the WWW cache
            // keyed by version. All other paths are read from disk.
            if (path.StartsWith("http"))
            {
                WWW www = WWW.LoadFromCacheOrDownload(path, version);

                _coroutineHost.StartCoroutine(Utils.waitForWWW(www, res, () =>
                {
                    // On this branch result is expected to hold the WWW object, as the cast shows,
                    // so it is replaced by that object's bundle. A null result is left as it is.
                    if (res.result != null)
                        res.result = ((WWW)res.result).assetBundle;

                    if (onCompleted != null)
                        onCompleted(res);
                }));
            }
            else
            {
                AssetBundleCreateRequest abr = AssetBundle.LoadFromFileAsync(path);

                _coroutineHost.StartCoroutine(Utils.waitForAsyncOperation(abr, res, () =>
                {
                    res.result = abr.assetBundle;

                    if (onCompleted != null)
                        onCompleted(res);
                }));
            }

            return res;
        }
    }
}
