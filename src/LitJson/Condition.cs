#region Header
/**
 * Condition.cs
 *   Simple enumeration of the different conditions
 *   of a parser's current state.
 **/
#endregion
namespace LitJson
{
    /// <summary>
    /// Values follow declaration order, starting with InArray at 0.
    /// </summary>
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
