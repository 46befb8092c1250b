/*
 * Defines a model with next, time-over and close actions and a settable long seconds count.
 */
using Engine;
using System;


namespace Kitchen
{
    public interface IWarningUpdateModel : IWindowModel, IObservable
    {
        void next();
        void timeOver();
        void close();

        long seconds { get; set; }
    }
}
