/*
 * Keeps open windows in a list sorted by depth, matching their views' sibling order under the UI
 * root. showWindow builds model and presenter through the DI container and the view from a
 * resource, then inits view, presenter and model in that order; closeWindow tears them down and
 * reports the result. Each scene load closes windows below depth 5 and opens the windows bound to
 * that scene.
 */
using System;
using System.Collections.Generic;
using Zenject;

namespace Engine
{
    public class UIManager : IUIManager
    {
        private readonly DiContainer _container;
        private readonly UIBinder _binder;
        private readonly IResourceManager _resourceManager;
        private readonly IUIView _uiView;
        private readonly List<Window> _windows = new List<Window>();

        public event Action<Window> onShowWindow;
        public event Action<Window> onCloseWindow;

        public UIManager(DiContainer container, UIBinder binder, IResourceManager resourceManager, IUIView uiView)
        {
            _container = container;
            _binder = binder;
            _resourceManager = resourceManager;
            _uiView = uiView;
            // From construction on, every scene load runs onSceneLoaded.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += onSceneLoaded;
        }

        // A scene replaces the windows of the previous one (those below the transition screen) with its own.
        private void onSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            // FindAll returns a copy, so closing windows while looping leaves the iterated list
            // untouched.
            foreach (var window in _windows.FindAll(w => w.depth < WINDOW_DEPTH.WINDOW_5))
            {
                closeWindow(window);
            }
            foreach (var windowType in _binder.getSceneWindows(scene.name))
            {
                // Scene windows always open at default depth.
                showWindow(windowType, WINDOW_DEPTH.DEFAULT);
            }
        }

        public int openCount => _windows.Count;

        public Window showWindow(Type windowType, int depth = -1, Action<Window, object> callback = null, bool single = false)
        {
            // With single, an open window of the same type is reused: the callback joins its
            // onClosed and nothing new is built.
            var opened = single ? findWindow(windowType) : null;
            if (opened != null)
            {
                opened.onClosed += callback;
                return opened;
            }

            var binding = _binder.getBinding(windowType);
            var model = (IWindowModel) _container.Instantiate(Type.GetType(binding.model, true));
            var presenter = (IWindowPresenter) _container.Instantiate(Type.GetType(binding.presenter, true));
            var view = _resourceManager.createInstanceAndGetComponent<IWindowView>(binding.view);
            var viewObject = view.getGameObject();
            viewObject.transform.SetParent(_uiView.transform, false);
            var window = (Window) Activator.CreateInstance(windowType, model, view, presenter);
            // A negative depth, including the default -1, becomes DEFAULT (1).
            window.depth = depth < 0 ? WINDOW_DEPTH.DEFAULT : depth;
            window.onClosed = callback;
            // Lets code holding only the view's GameObject reach its Window.
            viewObject.AddComponent<WindowInfo>().window = window;
            // Inserting after the last window of equal or lower depth keeps the list sorted and
            // puts the new window above its peers; e.g. depths [1,1,5] and a new depth 1 give
            // index 2.
            var index = _windows.FindLastIndex(w => w.depth <= window.depth) + 1;
            _windows.Insert(index, window);
            viewObject.transform.SetSiblingIndex(index);

            // The view gets its presenter before the presenter gets the view, and the model inits
            // last, once both are wired.
            view.init(presenter);
            presenter.init(model, view);
            model.init();
            onShowWindow?.Invoke(window);
            return window;
        }

        public Window findWindow(Type windowType)
        {
            return _windows.FindLast(w => w.GetType() == windowType);
        }

        public void closeWindow(IWindowModel model, object result = null)
        {
            // An unknown model gives null, which the other overload ignores.
            closeWindow(_windows.Find(w => w.model == model), result);
        }

        public void closeWindow(Window window, object result = null)
        {
            // A failed Remove means the window is already closed, so a second close does nothing.
            if (window == null || !_windows.Remove(window))
            {
                return;
            }

            // Setting closed ends the Window's IEnumerator, releasing coroutines that yield on it.
            window.closed = true;
            window.presenter.destroy();
            window.model.destroy();
            UnityEngine.Object.Destroy(window.view.getGameObject());
            // The close callback runs after teardown, with the result passed to close.
            window.onClosed?.Invoke(window, result);
            onCloseWindow?.Invoke(window);
        }

        public void closeAll(object result)
        {
            while (_windows.Count > 0)
            {
                // Closing from the end avoids shifting the list and closes the top windows first.
                closeWindow(_windows[_windows.Count - 1], result);
            }
        }

        public void sendWindowResult(IWindowModel model, object result)
        {
            var window = _windows.Find(w => w.model == model);
            // Calls the close callback while the window stays open, so it may run again when the
            // window closes.
            window?.onClosed?.Invoke(window, result);
        }
    }
}
