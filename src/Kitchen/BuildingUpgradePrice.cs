/*
 * The cost of an upgrade for a building element, counted in stars.
 */
namespace Kitchen
{
    public class BuildingUpgradePrice
    {
        public int Stars;
    }
}
