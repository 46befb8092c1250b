/*
 * Declares the same scene load signature as ISceneLoader, also returning an AsyncProcess.
 */
using UnityEngine.SceneManagement;

namespace Engine
{
    public interface ISceneManager
    {
        AsyncProcess loadScene(string name, LoadSceneMode mode);
    }
}
