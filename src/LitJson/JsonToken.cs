#region Header
/**
 * JsonToken.cs
 *   Enum representing last read Token.
 **/
#endregion


namespace LitJson {
	
	/// <summary>
	/// None is 0, so an unset JsonToken reads as None.
	/// </summary>
	public enum JsonToken {
		None,
		
		ObjectStart,
		PropertyName,
		ObjectEnd,
		
		ArrayStart,
		ArrayEnd,
		
		Int,
		Long,
		Double,

		String,
		
		Boolean,
		Null
	}
}
