namespace uiLib
{
	/// <summary>
	/// A rectangle as Flash gives it: x, y and its size.
	/// </summary>
	public class Rectangle
	{
		public float x;
		public float y;
		public float width;
		public float height;
	}
}
