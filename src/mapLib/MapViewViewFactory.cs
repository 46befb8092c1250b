/*
 * Creates TMapView instances from prefab names listed in a JSON array in config/maps.json, which
 * is loaded once when the factory is constructed.
 */
using Engine;
using Zenject;

namespace mapLib
{
    public class MapViewViewFactory : Factory<int, TMapView>, ITMapViewFactory
    {
        private readonly IResourceManager _resourceManager;
        private string[] _mapPrefabs;  

        public MapViewViewFactory(IResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
            var mapsConfigUrl = "config/maps.json";
            _mapPrefabs = Engine.Utils.loadObjectFromJson<string[]>(mapsConfigUrl, resourceManager);

        }

        public TMapView Create(int mapId)
        {
            // Instantiates the prefab named by the first config entry and returns its TMapView
            // component.
            var instance = _resourceManager.createInstanceAndGetComponent<TMapView>(_mapPrefabs[0]);
            return instance;
        }
    }
}
