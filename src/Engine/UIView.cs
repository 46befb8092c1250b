using UnityEngine;

namespace Engine
{
    public class UIView : MonoBehaviour, IUIView
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
