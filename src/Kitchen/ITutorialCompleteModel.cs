/*
 * Defines a model set from an item, with retry, close and a write-only share flag.
 */
using Engine;
using Models;
using itemsLib;
using System;

namespace Kitchen
{
    public interface ITutorialCompleteModel : IWindowModel, IObservable
    {
        void retry();

        void close();

        void setData(TItem item);

        bool isShare { set; }
    }
}
