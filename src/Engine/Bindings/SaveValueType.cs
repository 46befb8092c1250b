/*
 * Lists the two ways a value is saved: as integer or as string.
 */
namespace Engine.Bindings
{
    public enum SaveValueType
    {
        asInt,
        asString
    }
}
