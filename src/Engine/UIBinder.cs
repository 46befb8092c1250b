/*
 * Loads window bindings from a JSON config into a map keyed by window type; UIManager builds
 * windows from a binding's type names and view path, and opens the windows whose scene field
 * matches a loaded scene.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class UIBinder
    {
        public class WindowBinding
        {
            public string window;
            public string model;
            public string presenter;
            public string view;
            public string scene;
        }

        private readonly Dictionary<Type, WindowBinding> _bindings = new Dictionary<Type, WindowBinding>();

        public UIBinder(string configName, IResourceManager resourceManager)
        {
            foreach (var binding in Utils.loadObjectFromJson<WindowBinding[]>(configName, resourceManager))
            {
                // GetType with true throws on an unknown type name; a repeated window type keeps
                // its last entry.
                _bindings[Type.GetType(binding.window, true)] = binding;
            }
        }

        public WindowBinding getBinding(Type windowType)
        {
            // Throws KeyNotFoundException for an unbound window type.
            return _bindings[windowType];
        }

        public IEnumerable<Type> getSceneWindows(string scene)
        {
            foreach (var pair in _bindings)
            {
                if (pair.Value.scene == scene)
                {
                    yield return pair.Key;
                }
            }
        }
    }
}
