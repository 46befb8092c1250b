/*
 * Loads scenes named in a JSON config as a staged coroutine. loadScene looks up the scene's entry
 * and returns an AsyncProcess at once, while loadSceneImp, run on the coroutine host, loads the
 * entry's asset bundles, preloads its assets and then asks the scene loader for the scene.
 * Progress is split into bands: bundles 0–0.4, preloads 0.4–0.6, scene 0.6–1.
 */
using Zenject;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Engine
{
    public class SceneManager : ISceneManager
    {
        class SceneInfo
        {
            public string[] bundles;
            public string[] assetsToPreload;
        }

        private Dictionary<string, SceneInfo> _scenes;
        private ISceneLoader _sceneLoader;
        private ICoroutineHost _coroutineHost;
        private IResourceManager _resourceManager;
        private string _currentSceneName;
        private bool _sceneLoaded;
        
        public SceneManager(string configName, ISceneLoader sceneLoader, ICoroutineHost coroutineHost, IResourceManager resourceManager)
        {
            _sceneLoader = sceneLoader;
            _coroutineHost = coroutineHost;
            _resourceManager = resourceManager;

            _scenes = Utils.loadObjectFromJson<Dictionary<string, SceneInfo>>(configName, resourceManager);
        }

        public AsyncProcess loadScene(string name, UnityEngine.SceneManagement.LoadSceneMode mode = UnityEngine.SceneManagement.LoadSceneMode.Single)
        {
            SceneInfo info;

            // Unknown names throw at once rather than returning a failed process.
            if (_scenes.TryGetValue(name, out info))
            {
                AsyncProcess res = new AsyncProcess();

                _coroutineHost.StartCoroutine(loadSceneImp(name, mode, info, res));

                return res;
            }

            throw new ArgumentException("scene info not found for: " + name);
        }

        public string currentSceneName
        {
            get
            {
                return _currentSceneName;
            }
        }

        public bool sceneLoaded
        {
            get
            {
                return _sceneLoaded;
            }
            
            set
            {
                _sceneLoaded = value;
            }
        }

        private IEnumerator loadSceneImp(string name, UnityEngine.SceneManagement.LoadSceneMode mode, SceneInfo info, AsyncProcess res)
        {
            // A missing bundles array counts as zero bundles, so the loop is skipped and progress
            // goes straight to 0.4.
            int bundleCount = info.bundles != null ? info.bundles.Length : 0;

            for (int i = 0; i < bundleCount; i++)
            {
                AsyncProcess ap = _resourceManager.loadAssetBundle(info.bundles[i]);

                // Each bundle gets an equal slice of the 0–0.4 band; with 2 bundles the step is
                // 0.2, so the second bundle at half done reports 0.2 + 0.2 * 0.5 = 0.3.
                float progressStep = 0.4f / bundleCount;
                float baseProgress = progressStep * i;

                res.progress = baseProgress;

                while (!ap.isDone)
                {
                    res.progress = baseProgress + progressStep * ap.progress;
                    yield return null;
                }

                // A bundle error ends the whole load: later bundles, preloads and the scene are
                // skipped, and currentSceneName keeps its old value.
                if (!string.IsNullOrEmpty(ap.error))
                {
                    res.error = ap.error;
                    res.isDone = true;
                    yield break;
                }

                yield return null; // skip a frame after completion
            }

            res.progress = 0.4f;

            int assetsCount = info.assetsToPreload != null ? info.assetsToPreload.Length : 0;

            for (int i = 0; i < assetsCount; i++)
            {
                // Each preload is one call followed by a one-frame wait; with 4 assets the second
                // reports 0.4 + 0.2 * 1 / 4 = 0.45.
                _resourceManager.load(info.assetsToPreload[i]);
                res.progress = 0.4f + 0.2f * i / assetsCount;
                yield return null; // skip frame
            }
            
            res.progress = 0.6f;

            AsyncProcess sap = _sceneLoader.loadScene(name, mode);

            while (!sap.isDone)
            {
                res.progress = 0.6f + 0.4f * sap.progress;
                yield return null;
            }

            // Set before isDone, so a caller that sees completion reads the new name.
            _currentSceneName = name;

            res.isDone = true;
            res.progress = 1;
        }
    }
}
