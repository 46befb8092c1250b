namespace uiLib
{
	/// <summary>
	/// The edges of a rectangle in Unity coordinates (y up, y is the bottom edge).
	/// </summary>
	public static class RectAdapter
	{
		public static float bottom(Rectangle rect)
		{
			return rect.y;
		}

		public static float top(Rectangle rect)
		{
			return rect.y + rect.height;
		}

		public static float right(Rectangle rect)
		{
			return rect.x + rect.width;
		}
	}
}
