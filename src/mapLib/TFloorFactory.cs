/*
 * Zenject factory that builds a TFloor from a TPlayerZonesController, a TMap and an int.
 */
using Zenject;

namespace mapLib
{
    public class TFloorFactory : Factory<TPlayerZonesController, TMap, int, TFloor>
    {
    }
}
