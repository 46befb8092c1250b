/*
 * Update targets passed by SyncProgressManagerUiUpdateEvent; WithoutUi is the zero default.
 */
namespace Server
{
    public enum ProgressUpdateType
    {
        WithoutUi,
        TopPanel,
        DownPanel,
        Chests,
        MainMenu,
        WorldMap,
        items
    }    
}
