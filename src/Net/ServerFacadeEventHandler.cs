/*
 * A delegate for server facade events that carries a single int level.
 */
namespace Net
{
    public delegate void ServerFacadeEventHandler(int level);
}
