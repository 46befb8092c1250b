/*
 * Defines a presenter exposing connection state, a connect press with a bool callback, and close
 * with an invite flag.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface IGiftWindowPresenter : IWindowPresenter
    {
        void connectFbPressed(System.Action<bool> callback);

        void closePressed(bool openInvite);

        bool isFbConnected { get; }
    }
}
