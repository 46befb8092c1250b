/*
 * Kinds of binding update; only field listening is defined.
 */
namespace Engine.Bindings
{
    public enum UpdateType
    {
        listenField
    }
}
