/*
 * Declares a marker interface for a game events manager; it has no members.
 */
namespace Engine
{
    public interface IGameEventsManager
    {
    }
}
