/*
 * Reflection helpers that read and write public properties by name, call instance methods by name,
 * and find interfaces. Property lookups go through a static cache keyed by type and then by
 * property name, so repeated access skips Type.GetProperty. The cache is a plain Dictionary with
 * no locking, and entries are never removed.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace Engine
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// Reads the property from obj's runtime type, not its declared type. obj must not be null,
        /// and an unknown name throws ArgumentException.
        /// </summary>
        public static object getPropertyFromObject(object obj, string propertyName)
        {
            return getProperty(obj.GetType(), propertyName).GetValue(obj, null);
        }

        public static Type findType(string typeName)
        {
            return Type.GetType(typeName);
        }

        /// <summary>
        /// Returns the first interface of type that is interfaceType or derives from it, in the
        /// order GetInterfaces gives them. Returns null when none match.
        /// </summary>
        public static Type findInterfaceDerivedFrom(Type type, Type interfaceType)
        {
            Type[] interfaces = type.GetInterfaces();

            for (int i = 0; i < interfaces.Length; i++)
            {
                if (interfaceType.IsAssignableFrom(interfaces[i]))
                    return interfaces[i];
            }

            return null;
        }
        
        private static PropertyInfo getProperty(Type type, string propertyName)
        {
            Dictionary<string, PropertyInfo> typeProperties;
            
            if (!_propertyCache.TryGetValue(type, out typeProperties)) {
                typeProperties = new Dictionary<string, PropertyInfo>();
                _propertyCache.Add(type, typeProperties);
            }

            PropertyInfo propertyInfo;

            // Only successful lookups are cached. A missing property throws on every call and
            // leaves no entry behind.
            if (!typeProperties.TryGetValue(propertyName, out propertyInfo)) {
                propertyInfo = type.GetProperty(propertyName);

                if (propertyInfo == null)
                    throw new ArgumentException(string.Format("property not found in type: prop={0}, type={1}", propertyName, type.FullName));

                typeProperties.Add(propertyName, propertyInfo);
            }

            return propertyInfo;
        }

        public static void callMethod(object obj, string methodName, params object[] parameters)
        {
            Type type = obj.GetType();

            // Searches public and non-public instance methods but not static ones. If several
            // overloads share the name, GetMethod throws AmbiguousMatchException.
            MethodInfo methodInfo = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (methodInfo != null)
                methodInfo.Invoke(obj, parameters);
            else
                throw new ArgumentException(string.Format("method not found in type: method={0}, type={1}", methodName, type.FullName));
        }
        
        public static void setPropertyForObject(object obj, string propertyName, object value)
        {
            getProperty(obj.GetType(), propertyName).SetValue(obj, value, null);
        }

        /// <summary>
        /// The outer key is the runtime type; the inner dictionary maps property names to
        /// PropertyInfo.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, PropertyInfo>> _propertyCache = new Dictionary<Type, Dictionary<string, PropertyInfo>>();
    }
}
