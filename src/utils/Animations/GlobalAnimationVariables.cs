/*
 * Keeps one shared GlobalAnimationVariables component that other code reaches through the static
 * instance property. On first access the property finds an existing component in the loaded
 * scenes, or else creates one on a new GameObject that survives scene loads. ExecuteInEditMode
 * makes the component run in the editor as well as in play mode. The public Frame and DeviceLevel
 * fields are plain shared values with no logic here.
 */
using UnityEngine;

namespace utils.Animations
{
    [ExecuteInEditMode]
    public class GlobalAnimationVariables : MonoBehaviour
    {
        public int Frame;
        public int DeviceLevel;
        
        private static GlobalAnimationVariables _instance;

        public static GlobalAnimationVariables instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed component as null, so the
                // lookup runs again after the cached instance is destroyed.
                if (_instance == null)
                {
                    _instance = (GlobalAnimationVariables)FindObjectOfType(typeof(GlobalAnimationVariables));
                    // When duplicates exist, the error is logged and the first component
                    // FindObjectOfType returned is kept and returned.
                    if (FindObjectsOfType(typeof(GlobalAnimationVariables)).Length > 1)
                    {
                        Debug.LogError("[Singleton] Something went really wrong " +
                                       " - there should never be more than 1 singleton!" +
                                       " Reopening the scene might fix it.");
                        return _instance;
                    }
 
                    if (_instance == null)
                    {
                        var singleton = new GameObject();
                        _instance = singleton.AddComponent<GlobalAnimationVariables>();
                        singleton.name = "(singleton) "
                                         + typeof(GlobalAnimationVariables);
 
                        DontDestroyOnLoad(singleton);
 
                        Debug.Log("[Singleton] An instance of " + typeof(GlobalAnimationVariables) +
                                  " is needed in the scene, so '" + singleton +
                                  "' was created with DontDestroyOnLoad.");
                    }
                    else {
                        Debug.Log("[Singleton] Using instance already created: " +
                                  _instance.gameObject.name);
                    }
                }
 
                return _instance;
            }
        }
    }
}
