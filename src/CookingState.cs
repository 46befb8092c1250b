using kitchenLib;

/// <summary>
/// Cooking states the tutorial waits for, in device slot terms.
/// </summary>
public static class CookingState
{
	public const DeviceSlotState Cooked = DeviceSlotState.Finished;
}
