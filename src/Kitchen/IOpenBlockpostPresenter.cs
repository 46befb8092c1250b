/*
 * Defines a presenter for close, next and share actions.
 */
using Engine;
using UnityEngine;
using Models;

namespace Kitchen
{
    public interface IOpenBlockpostPresenter : IWindowPresenter
    {
        void closePressed();

        void nextPressed();

        void Share();
    }
}
