#region Header
/**
 * ImporterFunc.cs
 *   Delegate type for importer functions
 **/
#endregion


namespace LitJson {
	
	/// <summary>
	/// Maps a TJson input to a TValue; the internal form below works on object.
	/// </summary>
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
	
	internal delegate object ImporterFunc (object input);
}
