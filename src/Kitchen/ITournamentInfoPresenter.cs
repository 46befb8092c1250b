/*
 * Defines a presenter with a single close-press handler.
 */
using Engine;
using Models;
using UnityEngine;

namespace Kitchen
{
    public interface ITournamentInfoPresenter : IWindowPresenter
    {
        void closePressed();
    }
}
