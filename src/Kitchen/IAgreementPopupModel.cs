/*
 * Defines an observable window model for a popup offering close, privacy and terms actions.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface IAgreementPopupModel : IWindowModel, IObservable
    {
        void close();
        void showPrivacy();
        void showTerms();
    }
}
