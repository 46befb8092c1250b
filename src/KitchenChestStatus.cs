/// <summary>
/// Chest states the tutorial waits for, in chest icon terms.
/// </summary>
public static class KitchenChestStatus
{
	public const TChestIcon.ChestStatus Ready = TChestIcon.ChestStatus.ChestReadyToOpen;
}
