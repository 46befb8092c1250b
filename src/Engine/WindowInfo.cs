using UnityEngine;

namespace Engine
{
    /// <summary>
    /// Component on a window view's GameObject pointing back to its Window.
    /// </summary>
    public class WindowInfo : MonoBehaviour
    {
        public Window window { get; set; }
    }
}
