/*
 * Implements IGameEventsManager with no members of its own.
 */
namespace Engine
{
    public class GameEventsManager : IGameEventsManager
    {
    }
}
