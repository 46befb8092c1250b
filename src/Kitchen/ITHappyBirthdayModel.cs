/*
 * Defines an observable model whose only action is close with a cancel flag.
 */
using Engine;
using Models;
using System;
using UnityEngine;

namespace Kitchen
{
    public interface ITHappyBirthdayModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);
    }
}
