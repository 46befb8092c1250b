/*
 * Holds two key constants for offer items and offer name.
 */
using LitJson;
using UnityEngine;
using utils;

namespace Server
{
    public class SOffer
    {
        public const string KEY_ITEMS = "s";
        public const string KEY_NAME = "o";
        public SOffer() { }
    }
}
