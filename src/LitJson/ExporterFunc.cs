#region Header
/**
 * ExporterFunc.cs
 *   Delegate type for exporters functions
 **/
#endregion
using System;

namespace LitJson
{
    /// <summary>
    /// The public generic form serves typed exporters; the internal form below takes object.
    /// </summary>
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
}
