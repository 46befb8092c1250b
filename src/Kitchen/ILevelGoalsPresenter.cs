/*
 * Defines a presenter with a single close operation.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface ILevelGoalsPresenter:IWindowPresenter
    {
        void close();
    }
}
