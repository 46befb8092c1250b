/*
 * Declares a resource facade: bundles by name, objects and text by path, and a component-returning
 * instance call.
 */
namespace Engine
{
    public interface IResourceManager
    {
        AsyncProcess loadAssetBundle(string name);
        UnityEngine.Object load(string path);
        T load<T>(string path) where T : UnityEngine.Object;
        string loadText(string path);
        T createInstanceAndGetComponent<T>(string path);
    }
}
