/*
 * Declares loading an asset bundle by path and version, returning an AsyncProcess and calling back
 * on completion.
 */
using System;

namespace Engine
{
    public interface IBundleLoader
    {
        AsyncProcess loadAssetBundle(string path, int version, Action<AsyncProcess> onCompleted);
    }
}
