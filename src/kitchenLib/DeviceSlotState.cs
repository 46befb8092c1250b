/*
 * Lists five slot states; Free comes first, so it is the default.
 */
namespace kitchenLib
{
	public enum DeviceSlotState
	{
		Free,
		Cooking,
		Finished,
		Burn,
		Burned
	}
}
