/*
 * Defines a model set with request type and item id strings that asks a given friend list, with
 * close.
 */
using Engine;
using Models;
using System;
using System.Collections.Generic;

namespace Kitchen
{
    public interface ITAllFriendsListModel : IWindowModel, IObservable
    {
        void ask(List<BaseUser> friends);

        void close();

        void setData(string requestType, string itemID);
    }
}
