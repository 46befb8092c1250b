/*
 * Defines a model set from a character model that looks up a sprite and a name by id key; close
 * takes a cancel flag.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IGiftFromFriendsModel:IWindowModel,IObservable
    {
        void close(bool isCanceled);
		void setData(Models.MCharacter model);
        Sprite getImage(string idKey);
        string getName(string idKey);
    }
}
