/*
 * Kinds of door: conventional, the default value 0, and bonus.
 */
namespace mapLib
{
    public enum DoorType
    {
        conventional,
        bonus
    }
}
