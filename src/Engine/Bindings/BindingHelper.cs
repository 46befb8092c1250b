/*
 * Static helpers the bindings use to find their data: picking the model, view or presenter of a
 * window, reading and writing a named property by reflection, and walking up the transform
 * hierarchy to find a source provider.
 */
using Engine;
using UnityEngine;

namespace Engine.Bindings
{
    public static class BindingHelper
    {
        public static object getSourceObject(Window window, ValueSourceType type)
        {
            switch (type)
            {
                case ValueSourceType.model:
                    return window.model;
                case ValueSourceType.view:
                    return window.view;
                case ValueSourceType.presenter:
                    return window.presenter;
            }

            // Any other source type, such as none or sourceProvider, yields null here, because
            // those are resolved elsewhere or not at all.
            return null;
        }

        public static object getData(object source, string property)
        {
            return ReflectionHelper.getPropertyFromObject(source, property);
        }

        public static void setData(object source, string property, object value)
        {
            ReflectionHelper.setPropertyForObject(source, property, value);
        }

        /// <summary>
        /// Checks the object itself first and then each parent in turn, returning the nearest
        /// ISourceProvider, or null once the root has been passed without a match.
        /// </summary>
        public static ISourceProvider findSourceProvider(GameObject obj)
        {
            while (obj != null)
            {
                var provider = obj.GetComponent<ISourceProvider>();
                if (provider != null)
                    return provider;

                obj = obj.transform.parent != null ? obj.transform.parent.gameObject : null;
            }

            return null;
        }
    }
}
