using Engine;
using UnityEngine;

namespace Engine
{
    public static class Platform
    {
        public const string IOS = "ios";
        public const string ANDROID = "android";

        public static string name
        {
            get {
#if UNITY_IOS
                return IOS;
#else
                return ANDROID;
#endif
            }
        }
    }
}
