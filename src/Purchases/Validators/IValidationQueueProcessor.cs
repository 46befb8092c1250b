/*
 * setCallbacks takes a success handler of two strings and a bool, and a fail handler of two
 * strings.
 */
using System;

namespace Purchases.Validators
{
    
    public interface IValidationQueueProcessor
    {
        void start();
        void setCallbacks(Action<string, string, bool> success, Action<string, string> fail);
    }
}
