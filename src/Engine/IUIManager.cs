/*
 * Contract for opening, finding and closing windows by window type, with show and close events and
 * an open count; results reach each window's close callback.
 */
using System;

namespace Engine
{
    public interface IUIManager
    {
        event Action<Window> onShowWindow;
        event Action<Window> onCloseWindow;

        int openCount { get; }

        Window showWindow(Type windowType, int depth = -1, Action<Window, object> callback = null, bool single = false);
        Window findWindow(Type windowType);
        void closeWindow(IWindowModel model, object result = null);
        void closeWindow(Window window, object result = null);
        void closeAll(object result);
        void sendWindowResult(IWindowModel model, object result);
    }
}
