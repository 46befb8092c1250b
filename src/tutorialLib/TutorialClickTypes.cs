/*
 * Pointer event kinds a tutorial step can wait for; None aliases NoneClick, value 0, so an unset
 * field reads as None.
 */
using UnityEngine;

namespace tutorialLib
{
    public enum TutorialClickTypes
    {
        NoneClick,
        None = NoneClick,
        OnPointerClick,
        OnPointerUp,
        OnPointerDown
    }
}
