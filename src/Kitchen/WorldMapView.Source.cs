/*
 * Returns this WorldMapView for the name "WorldMapView" and null for any other name.
 */
namespace Kitchen
{
    public partial class WorldMapView
    {
        public object getSource(string name)
        {
            if (name == "WorldMapView")
                return this;
            return null;
        }
    }
}
