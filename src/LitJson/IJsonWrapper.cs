#region Header
/**
 * IJsonWrapper.cs
 *   Interface that represents a type capable of handling all kinds of JSON
 *   data. This is mainly used when mapping objects through JsonMapper, and
 *   it's implemented by JsonData.
 **/
#endregion


using System.Collections;
using System.Collections.Specialized;


namespace LitJson {
	
	/// <summary>
	/// Extends both IList and IOrderedDictionary so one wrapper can stand for either a JSON array
	/// or an object; the Is flags and GetJsonType tell which applies.
	/// </summary>
	public interface IJsonWrapper : IList, IOrderedDictionary {
		bool IsArray  { get; }
		bool IsBoolean { get; }
		bool IsDouble { get; }
		bool IsInt    { get; }
		bool IsLong   { get; }
		bool IsObject { get; }
		bool IsString { get; }

		bool GetBoolean ();
		double GetDouble ();
		int GetInt ();
		JsonType GetJsonType ();
		long GetLong ();
		string GetString ();

		void SetBoolean (bool val);
		void SetDouble (double val);
		void SetInt (int val);
		void SetJsonType (JsonType type);
		void SetLong (long val);
		void SetString (string val);

		string ToJson ();
		void ToJson (JsonWriter writer);
	}
}
