/*
 * Exposes a change callback taking field name, old value and new value.
 */
using System;

namespace Engine
{
    public interface IObservable
    {
        Action<string, object, object> OnChanged { get; set; }
    }
}
