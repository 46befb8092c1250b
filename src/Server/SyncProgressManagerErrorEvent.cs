/*
 * A delegate that reports a sync progress error as a string.
 */
namespace Server
{
    public delegate void SyncProgressManagerErrorEvent(string error);
}
