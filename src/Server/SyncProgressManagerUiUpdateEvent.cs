/*
 * A delegate that passes which ProgressUpdateType to refresh.
 */
namespace Server
{
    public delegate void SyncProgressManagerUiUpdateEvent(ProgressUpdateType type);
}
