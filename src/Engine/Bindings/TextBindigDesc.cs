/*
 * Serializable settings that tell TextMaker how to build one label's text.
 */
using System;

namespace Engine.Bindings
{
    [Serializable]
    public class TextBindigDesc
    {
        public TextBindingType bindingType;
        public string stringId;
        public string[] valuePropertyName;
    }
}
