/*
 * Declares scene loading by name and mode, tracked through a returned AsyncProcess.
 */
using UnityEngine.SceneManagement;

namespace Engine
{
    public interface ISceneLoader
    {
        AsyncProcess loadScene(string name, LoadSceneMode mode);
    }
}
