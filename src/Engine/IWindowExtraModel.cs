/*
 * Declares a marker interface for an extra window model; it has no members.
 */
namespace Engine
{
    public interface IWindowExtraModel
    {
    }
}
