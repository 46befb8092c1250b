/*
 * Defines an observable key info model whose only operation is close.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface IKeyInfoPopupModel : IWindowModel, IObservable
    {
        void close();
    }
}
