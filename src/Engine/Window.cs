/*
 * Binds a window's model, view and presenter, and passes data to the model by reflection. As an
 * IEnumerator it keeps going until UIManager marks it closed, so a coroutine can yield it to wait
 * for the close.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Engine
{
    public class Window : IEnumerator
    {
        public Action<Window, object> onClosed;

        internal int depth;
        internal bool closed;

        public Window(IWindowModel model, IWindowView view, IWindowPresenter presenter)
        {
            this.model = model;
            this.view = view;
            this.presenter = presenter;
        }

        public IWindowModel model { get; private set; }
        public IWindowView view { get; private set; }
        public IWindowPresenter presenter { get; private set; }

        public Window setData(params object[] data)
        {
            // Picks the first public setData whose parameters fit the data; if none fits, First
            // throws InvalidOperationException.
            var method = model.GetType().GetMethods().First(m => m.Name == "setData" && fits(m.GetParameters(), data));
            var parameters = method.GetParameters();
            var args = new object[parameters.Length];
            for (int i = 0; i < args.Length; i++)
            {
                // Parameters past the given data take their declared defaults.
                args[i] = i < data.Length ? data[i] : parameters[i].DefaultValue;
            }
            method.Invoke(model, args);
            return this;
        }

        private static bool fits(ParameterInfo[] parameters, object[] data)
        {
            // Example: setData(int a, string b = null) fits one or two arguments, but not zero or
            // three.
            if (data.Length > parameters.Length || parameters.Skip(data.Length).Any(p => !p.IsOptional))
            {
                return false;
            }
            for (int i = 0; i < data.Length; i++)
            {
                // A null argument fits any parameter here.
                if (data[i] != null && !parameters[i].ParameterType.IsInstanceOfType(data[i]))
                {
                    return false;
                }
            }
            return true;
        }

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext()
        {
            return !closed;
        }

        void IEnumerator.Reset()
        {
        }
    }
}
