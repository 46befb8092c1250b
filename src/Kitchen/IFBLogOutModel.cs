/*
 * Defines an observable logout popup model whose only operation is close.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface IFBLogOutModel : IWindowModel, IObservable
    {
        void close();
    }
}
