#region Header
/**
 * WrapperFactory.cs
 *   Delegate created to avoid ugly sintaxys on ToWrapper method (JasonMapper
 * class).
 **/
#endregion
namespace LitJson
{
    /// <summary>
    /// Takes no arguments and returns an IJsonWrapper.
    /// </summary>
    public delegate IJsonWrapper WrapperFactory();
}
