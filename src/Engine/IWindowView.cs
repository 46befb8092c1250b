/*
 * Window view: exposes its GameObject and receives its presenter first.
 */
using UnityEngine;

namespace Engine
{
    public interface IWindowView
    {
        GameObject getGameObject();
        void init(IWindowPresenter presenter);
    }
}
