/*
 * Defines a presenter exposing its settings model and handling close, connect, community, language
 * and support presses.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface ISettingsWindowPresenter : IWindowPresenter
    {
        void closePressed();
        void connectPressed();
        void communityPressed();
        void chooseLangPressed();
        void supportPressed();

        ISettingsWindowModel model { get; }
      
    }
}
