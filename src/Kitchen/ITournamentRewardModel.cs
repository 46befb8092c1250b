/*
 * Defines a model set with an integer value that looks up sprites by id key, with a cancel-flag
 * close.
 */
using Engine;
using System;
using UnityEngine;

namespace Kitchen
{
    public interface ITournamentRewardModel : IWindowModel, IObservable
    {
        void close(bool isCanceled);

        void setData(int value);

        Sprite getImage(string idKey);
    }
}
