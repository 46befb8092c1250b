/*
 * Resolves resource paths either to asset bundles declared in a JSON config or to Resources. The
 * first segment of a path selects the bundle. That bundle must first be loaded with
 * loadAssetBundle; until then, requests under it throw. Paths whose first segment is not a
 * configured bundle fall back to Resources. Loaded bundles and resources are kept in dictionaries
 * for the life of this object, so repeated requests return the cached object, and nothing is
 * unloaded here.
 */
using Zenject;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Engine
{
    public class ResourceManager : IResourceManager
    {
        /// <summary>
        /// One config entry per bundle, read from JSON. The constructor rejects any location other
        /// than the four constants.
        /// </summary>
        private class BundleInfo
        {
            public const string LOCATION_INTEGRATED = "integrated";
            public const string LOCATION_CACHE = "cache";
            public const string LOCATION_WEB = "web";
            public const string LOCATION_OBB = "obb";
            
            /// <summary>
            /// For integrated and cache bundles only the file name of relPath is used; web appends
            /// all of it to the web base, and obb ignores it.
            /// </summary>
            public string relPath;
            public string location;
            /// <summary>
            /// Passed to the bundle loader, which uses it as the WWW cache version for http paths.
            /// </summary>
            public int version;
        }
        
        private Dictionary<string, BundleInfo> _bundlesInfos;
        private Dictionary<string, AssetBundle> _loadedBundles;
        /// <summary>
        /// Keyed by the request path without prefix, or by URL for web loads. Null results are
        /// never stored.
        /// </summary>
        private Dictionary<string, System.Object> _loadedResources;
        private IBundleLoader _bundleLoader;
        private IResourceLoader _resourceLoader;
        private ILog _log;
        private DiContainer _container;
        private string _integratedBundlesLocation;
        private string _cacheBundlesLocation;
        private string _webBundlesLocation;
        private string _obbBundleLocation;
        /// <summary>
        /// Prepended when loading from a bundle. A request for "ui/button" therefore looks up
        /// prefix + "ui/button" inside the "ui" bundle.
        /// </summary>
        private string _bundlePathPrefix;

        public ResourceManager(string configName, string bundlePathPrefix, IBundleLoader bundleLoader, IResourceLoader resourceLoader, ILog log, DiContainer container)
        {
            _bundleLoader = bundleLoader;
            _resourceLoader = resourceLoader;
            _log = log;
            _bundlePathPrefix = bundlePathPrefix;
            _container = container;
            
            _loadedBundles = new Dictionary<string, AssetBundle>();
            _loadedResources = new Dictionary<string, System.Object>();
            // The config is read through the resource loader, since no bundles exist yet when the
            // constructor runs.
            _bundlesInfos = Utils.loadObjectFromJson<Dictionary<string,BundleInfo>>(configName, resourceLoader);

            initDefaultLocationBases();
            // An unknown location throws ArgumentException here, so a bad config fails at
            // construction rather than at load time.
            validateLocations();
        }
        
        /// <summary>
        /// The web and obb bases stay null until setLocationBases is called.
        /// </summary>
        private void initDefaultLocationBases() {
            _integratedBundlesLocation = Application.streamingAssetsPath;
            _cacheBundlesLocation = Path.Combine(Application.temporaryCachePath, "bundles/");
        }

        /// <summary>
        /// Replaces all four bases, defaults included. It affects only loads started afterwards,
        /// because bundle paths are built when a load begins.
        /// </summary>
        public void setLocationBases(string integrated, string cache, string web, string obb)
        {
            _integratedBundlesLocation = integrated;
            _cacheBundlesLocation = cache;
            _webBundlesLocation = web;
            _obbBundleLocation = obb;
        }

        public AsyncProcess loadAssetBundle(string name)
        {
            AssetBundle bundle;

            // An already loaded bundle comes back as a finished AsyncProcess, without running the
            // loader or the callback.
            if (_loadedBundles.TryGetValue(name, out bundle)) {
                return new AsyncProcess() { isDone = true, progress = 1, result = bundle };
            }

            BundleInfo info;
            
            if (!_bundlesInfos.TryGetValue(name, out info)) {
                throw new ArgumentException("bundle info not found for: " + name);
            }

            string bundlePath = createBundlePath(info);
            
            // The caller receives the loader's own AsyncProcess. The bundle enters _loadedBundles
            // only in the success callback, so getBundleForPath cannot see it before then.
            return _bundleLoader.loadAssetBundle(bundlePath, info.version, (AsyncProcess res) => {
                if (string.IsNullOrEmpty(res.error)) {
                    _loadedBundles.Add(name, (AssetBundle)res.result);
                }
                else {
                    _log.logErrorFormat("loadAssetBundle: bundle={0}, error={1}", name, res.error);
                }
            });
        }

        public UnityEngine.Object load(string path)
        {
            System.Object resource;
            
            // Null results are not cached, so a missing asset is looked up again on every call.
            if (!_loadedResources.TryGetValue(path, out resource)) {
                AssetBundle bundle = getBundleForPath(path);
                
                if (bundle != null) {
                    resource = _resourceLoader.load(_bundlePathPrefix + path, bundle);
                } else {
                    resource = _resourceLoader.load(path);
                }

                if (resource != null) {
                    _loadedResources.Add(path, resource);
                }
            }

            return (UnityEngine.Object)resource;
        }

        public T load<T>(string path) where T : UnityEngine.Object
        {
            System.Object resource;

            if (!_loadedResources.TryGetValue(path, out resource)) {
                AssetBundle bundle = getBundleForPath(path);

                if (bundle != null) {
                    resource = _resourceLoader.load<T>(_bundlePathPrefix + path, bundle);
                } else {
                    resource = _resourceLoader.load<T>(path);
                }

                if (resource != null) {
                    _loadedResources.Add(path, resource);
                }
            }

            // The cache ignores T, so a path cached as one type and then requested as an unrelated
            // type throws InvalidCastException.
            return (T)resource;
        }

        /// <summary>
        /// Text is not cached and not checked against _loadedResources, so each call reads the
        /// asset again.
        /// </summary>
        public string loadText(string path)
        {
            AssetBundle bundle = getBundleForPath(path);

            if (bundle != null) {
                return _resourceLoader.loadText(_bundlePathPrefix + path, bundle);
            }
            
            return _resourceLoader.loadText(path);
        }

        public AsyncProcess loadAsync(string path)
        {
            System.Object resource;
            
            if (_loadedResources.TryGetValue(path, out resource)) {
                return new AsyncProcess() { isDone = true, progress = 1, result = resource };
            }

            AssetBundle bundle = getBundleForPath(path);
            
            if (bundle != null) {
                return _resourceLoader.loadAsync(_bundlePathPrefix + path, bundle, (AsyncProcess res) => {
                    if (res.result != null) {
                        // The indexer is used instead of Add, so an entry stored meanwhile by a
                        // synchronous load of the same path is overwritten rather than throwing.
                        _loadedResources[path] = res.result;
                    }
                });
            }
            
            return _resourceLoader.loadAsync(path, (AsyncProcess res) => {
                if (res.result != null) {
                    _loadedResources[path] = res.result;
                }
            });
        }

        public AsyncProcess loadFromWeb(string url, string type)
        {
            System.Object resource;
            
            if (_loadedResources.TryGetValue(url, out resource)) {
                return new AsyncProcess() { isDone = true, progress = 1, result = resource };
            }
            
            return _resourceLoader.loadFromWeb(url, (AsyncProcess res) => {
                if (string.IsNullOrEmpty(res.error)) {
                    // The caller holds this same AsyncProcess, so it also sees the replaced
                    // result. An unknown property name throws ArgumentException inside this
                    // callback.
                    res.result = ReflectionHelper.getPropertyFromObject(res.result, type);
                    
                    if (res.result != null) {
                        _loadedResources[url] = res.result;
                    }
                }
                else {
                    _log.logWarningFormat("loadFromWeb: url={0}, error={1}", url, res.error);
                }
            });
        }

        /// <summary>
        /// Loads the prefab through load&lt;GameObject&gt;, so it shares the resource cache, then
        /// instantiates it through the DI container. Throws if the prefab is missing or its root
        /// object has no component T.
        /// </summary>
        public T createInstanceAndGetComponent<T>(string path)
        {
            GameObject prefab = load<GameObject>(path);

            if (prefab != null)
            {
                T instance = _container.InstantiatePrefab(prefab).GetComponent<T>();

                if (instance != null)
                    return instance;

                throw new ArgumentException(string.Format("no component on the prefab: path={0}, component={1}", path, typeof(T).Name));
            }

            throw new ArgumentException("prefab not loaded: path=" + path);
        }
        
        /// <summary>
        /// The bundle name is the text before the first '/'; for example, "ui/button" gives "ui". A
        /// path with no '/' or with a leading '/' goes to Resources.
        /// </summary>
        private AssetBundle getBundleForPath(string path) {
            int index = path.IndexOf('/');
            
            if (index > 0) {
                string bundleName = path.Substring(0, index);
                
                if (_bundlesInfos.ContainsKey(bundleName)) {
                    AssetBundle bundle;
                    
                    if (_loadedBundles.TryGetValue(bundleName, out bundle)) {
                        return bundle;
                    }
                    
                    // A configured bundle that is not yet loaded is an error here, not a fallback
                    // to Resources.
                    throw new Exception("bundle not loaded: " + bundleName);
                }
            }

            return null;
        }
        
        private void validateLocations() {
            foreach (var kvp in _bundlesInfos) {
                string location = kvp.Value.location;
                
                if (location != BundleInfo.LOCATION_INTEGRATED
                    && location != BundleInfo.LOCATION_CACHE
                    && location != BundleInfo.LOCATION_WEB 
                    && location != BundleInfo.LOCATION_OBB) {
                    throw new ArgumentException(string.Format("invalid location: bundle={0}, location={1}", kvp.Key, location));
                }
            }
        }
        
        /// <summary>
        /// Builds the string handed to the bundle loader. Only a result beginning with "http" is
        /// downloaded; any other result is read as a file.
        /// </summary>
        private string createBundlePath(BundleInfo info) {
            switch (info.location) {
                case BundleInfo.LOCATION_INTEGRATED:
                    return Path.Combine(_integratedBundlesLocation, Path.GetFileName(info.relPath));
                case BundleInfo.LOCATION_CACHE:
                    return Path.Combine(_cacheBundlesLocation, Path.GetFileName(info.relPath));
                case BundleInfo.LOCATION_WEB:
                    // This is plain concatenation, so the web base must end with '/'. For example,
                    // a base ending in "/b/" plus "ui.bundle" gives ".../b/ui.bundle".
                    return _webBundlesLocation + info.relPath;
                case BundleInfo.LOCATION_OBB:
                    // Every obb bundle resolves to the one obb location, whatever its relPath.
                    return _obbBundleLocation;
                default:
                    return info.relPath;
            }
        }
    }
}
