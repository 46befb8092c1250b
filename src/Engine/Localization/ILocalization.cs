/*
 * Looks up localized strings by key once load has read them.
 */
namespace Engine.Localization
{
    public interface ILocalization
    {
        string this[string key] { get; }
        bool containsString(string key);
        void load();
    }
}
