/*
 * Holds the active language and reports its changes through OnChanged.
 */
using System;

namespace Engine.Localization
{
    public interface ILanguageSource
    {
        string activeLanguage { get; set; }
        Action<string, object, object> OnChanged { get; set; }
    }
}
