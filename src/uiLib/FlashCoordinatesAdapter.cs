namespace uiLib
{
	/// <summary>
	/// Turns Flash coordinates (y down) into Unity ones (y up).
	/// </summary>
	public static class FlashCoordinatesAdapter
	{
		public static float yToUnity(float y)
		{
			return -y;
		}

		public static void rectToUnity(Rectangle rect)
		{
			rect.y = yToUnity(rect.y + rect.height);
		}
	}
}
