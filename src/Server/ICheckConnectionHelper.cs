/*
 * Declares init and a settable OnChanged callback that takes a string and two objects.
 */
using System;

namespace Server
{
    public interface ICheckConnectionHelper
    {
        void init();

        Action<string, object, object> OnChanged { get; set; }
    }
}
