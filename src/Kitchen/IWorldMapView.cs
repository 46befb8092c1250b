/*
 * Defines a view for module init, refresh, and focusing on a building by id.
 */
using Engine;

namespace Kitchen
{
    public interface IWorldMapView : IWindowView
    {
        void InitModule();

        void RefreshModule();
        void FocusOnBuild(int buildingId);
    }
}
