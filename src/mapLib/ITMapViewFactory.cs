/*
 * Declares one factory call that builds a TMapView from a map id.
 */
namespace mapLib
{
    public interface ITMapViewFactory
    {
        TMapView Create(int mapId);
    }
}
