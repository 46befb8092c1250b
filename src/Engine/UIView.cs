/*
 * Gives a MonoBehaviour base that carries IUIView and adds no behaviour.
 */
using UnityEngine;

namespace Engine
{
    public class UIView : MonoBehaviour, IUIView
    {
    }
}
