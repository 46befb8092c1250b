#region Header
/**
 * JsonType.cs
 *   Enum representing main data types supported by JsonData.
 **/
#endregion

namespace LitJson{
	/// <summary>
	/// None is 0 and the default of an unset JsonType; the rest follow in order.
	/// </summary>
	public enum JsonType {
		None,

		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}
}
