/*
 * String tag constants for tutorial targets; their values differ from the member names.
 */
using UnityEngine;

namespace tutorialLib
{
    public static class TutorialTags
    {
        public const string TutorialAim = "TutorAim";
        public const string TutorialObject = "TutorObject";
    }
}
