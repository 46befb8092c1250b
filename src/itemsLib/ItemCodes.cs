namespace itemsLib
{
	/// <summary>
	/// The boosters chosen before a level starts (extra time only on timed levels).
	/// </summary>
	public enum ItemCodes
	{
		LEVEL_PORTAL = 30201,
		LEVEL_BOMB = 30202,
		LEVEL_COLOR_BOMB = 30206,
		LEVEL_CROSS = 30207
	}
}
