#region Header
/**
 * PropertyMetadata.cs
 *   Stores information about a JSON-capable object's properties.
 **/
#endregion
using System.Reflection;

namespace LitJson
{
    /// <summary>
    /// This is a struct, so changing a copy does not change the stored entry.
    /// </summary>
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public System.Type Type;
    }
}
