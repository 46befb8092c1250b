/*
 * Defines a presenter with one counterpart for each console model operation; close, win, lose and
 * copy use different method names there.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IDevConsolePopupPresenter : IWindowPresenter
    {
        void closePressed();
        void addResource(string kind);
        void setResource(string kind);
        void winPressed(int stars);
        void losePressed();

        void copyProgress();

        void changeTutorialState(bool state);

        void setActiveHost(string name);

        void addAsTester();

        void showPushMessage(int id);

        void sendLog();
    }
}
