/*
 * A delegate for sync progress events with a flag saying whether the view needs updating.
 */
namespace Server
{
    public delegate void SyncProgressManagerEvent(bool needViewUpdate);
}
