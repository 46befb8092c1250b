/*
 * Defines an observable model with close and SetPlayerRateUS.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface IRateUSModel : IWindowModel, IObservable
    {
        void close();
        void SetPlayerRateUS();
    }
}
