/*
 * The UI root whose transform parents every shown window view.
 */
using UnityEngine;

namespace Engine
{
    public interface IUIView
    {
        Transform transform { get; }
    }
}
