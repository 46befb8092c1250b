/*
 * Declares an asynchronous identifier lookup that reports through a three-argument callback.
 */
using System;

namespace Engine.Guid {

    public interface IAdvertisingIdentifierProvider {
        bool getGuidAsync(Action<string, bool, string> callback);
    }
}
