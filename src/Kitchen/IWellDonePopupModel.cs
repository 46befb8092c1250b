/*
 * Defines an observable popup model whose only operation is close.
 */
using Engine;
using System;

namespace Kitchen
{
   public interface IWellDonePopupModel:IWindowModel,IObservable
    {
        void close();
    }
}
