/*
 * Defines a developer console model: resource add and set by kind string, forced win with star
 * count or loss, tutorial toggle, host choice by name, progress copy, tester registration, log
 * sending and push messages by id.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface IDevConsolePopupModel : IWindowModel, IObservable
    {
        void close();
        void addResource(string kind);
        void setResource(string kind);
        void win(int stars);
        void copyProgressToClipboard();
        void changeTutorialState(bool state);
        void setActiveHost(string name);
        void lose();
        void addAsTester();
        void sendLog();
        void showPushMessage(int id);
    }
}
