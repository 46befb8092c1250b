/*
 * Defines an observable level-complete model whose only operation is close.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface ILevelCompleteModel:IWindowModel,IObservable
    {
        void close();
    }
}
