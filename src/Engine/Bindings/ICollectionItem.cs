/*
 * Declares an item that a collection initialises with its data and owning behaviour.
 */
using UnityEngine;

namespace Engine.Bindings
{
    public interface ICollectionItem
    {
        void init(object data, MonoBehaviour owner);
    }
}
