/*
 * Defines an observable tasks model whose only operation is close.
 */
using Engine;
using LitJson;
using System;

namespace Kitchen
{
    public interface IWinTasksModel : IWindowModel, IObservable
    {
        void close();
    }
}
