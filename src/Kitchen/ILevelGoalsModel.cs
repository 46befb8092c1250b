/*
 * Defines an observable level goals model whose only operation is close.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface ILevelGoalsModel:IWindowModel,IObservable
    {
        void close();
    }
}
