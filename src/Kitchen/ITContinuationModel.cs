/*
 * Defines a model set with a time-ended flag, offering Confirm and close.
 */
using Engine;
using Models;
using System;


namespace Kitchen
{
    public interface ITContinuationModel : IWindowModel, IObservable
    {
        void Confirm();

        void close();

        void setData(bool timeEndedState);
    }
}
