/*
 * Runs a scene change behind a transition screen in two phases. After setData, the first
 * onAnimationCompleted reports true to the callback and starts a coroutine that loads the scene
 * and waits for it. If a window type was given, the coroutine opens that window, calls data on its
 * model with the stored object when there is one, and then calls InitModule by reflection. It then
 * calls close, which sets _closing and raises FIELD_CLOSE; the view answers with a second
 * onAnimationCompleted, and because _closing is now set, that call removes the window.
 */
using Engine;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Kitchen
{
    public class TransitionScreenModel : ITransitionScreenModel
    {
        public const string FIELD_CLOSE = "close";

        private readonly IUIManager _uiManager;
        private readonly ISceneManager _sceneManager;
        private readonly ICoroutineHost _coroutineHost;

        private string _sceneName;
        private Type _winType;
        private object _data;
        private Action<bool> _animPlayedCallback;
        /// <summary>
        /// False until close runs; it tells onAnimationCompleted which phase it is in.
        /// </summary>
        private bool _closing;

        public Action<string, object, object> OnChanged { get; set; }

        public TransitionScreenModel(IUIManager uiManager, ISceneManager sceneManager, ICoroutineHost coroutineHost)
        {
            _uiManager = uiManager;
            _sceneManager = sceneManager;
            _coroutineHost = coroutineHost;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        /// <summary>
        /// A tap does nothing, so the screen cannot be dismissed while the scene loads.
        /// </summary>
        public void closeByTap()
        {
        }

        public void setData(string sceneName, Type winType, object data, Action<bool> animPlayedCallback)
        {
            _sceneName = sceneName;
            _winType = winType;
            _data = data;
            _animPlayedCallback = animPlayedCallback;
        }

        // The screen is covered (show animation ended): load the scene; after the hide animation: remove the window.
        public void onAnimationCompleted()
        {
            if (_closing)
            {
                removeWindow();
                return;
            }

            _animPlayedCallback?.Invoke(true);
            _coroutineHost.StartCoroutine(loadScene());
        }

        private IEnumerator loadScene()
        {
            // The loop yields once per frame until the load operation reports isDone.
            var ap = _sceneManager.loadScene(_sceneName, LoadSceneMode.Single);
            while (!ap.isDone)
            {
                yield return null;
            }

            if (_winType != null)
            {
                var window = _uiManager.showWindow(_winType, WINDOW_DEPTH.DEFAULT, null, true);
                if (_data != null)
                {
                    ReflectionHelper.callMethod(window.model, "data", _data);
                }
                ReflectionHelper.callMethod(window.model, "InitModule");
            }

            close();
        }

        public void close()
        {
            _closing = true;
            WindowModelHelper.safeCall(OnChanged, FIELD_CLOSE);
        }

        public void removeWindow()
        {
            _uiManager.closeWindow(this, null);
        }
    }
}
