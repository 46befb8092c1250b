/*
 * Declares a lookup that returns a source object for a given name.
 */
namespace Engine.Bindings
{
    public interface ISourceProvider
    {
        object getSource(string name);
    }
}
