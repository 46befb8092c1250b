using UnityEngine;

namespace tutorialLib
{
    public enum TutorialClickTypes
    {
        NoneClick,
        OnPointerClick,
        OnPointerUp,
        OnPointerDown
    }
}
