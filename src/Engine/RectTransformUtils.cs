using UnityEngine;

namespace Engine
{
    public static class RectTransformUtils
    {
        public static float GetWidth(Transform transform)
        {
            return ((RectTransform)transform).rect.width;
        }

        public static float GetHeight(Transform transform)
        {
            return ((RectTransform)transform).rect.height;
        }
    }
}
