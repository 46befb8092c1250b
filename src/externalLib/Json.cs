using LitJson;
using Newtonsoft.Json;

namespace externalLib
{
	/// <summary>
	/// JSON helpers of the game: text to JsonData or to a class, and back (LitJson's JsonMapper does the work).
	/// </summary>
	public static class Json
	{
		public static JsonData ToObject(string json)
		{
			return JsonMapper.ToObject(json);
		}

		public static T ToObject<T>(string json)
		{
			return JsonMapper.ToObject<T>(json);
		}

		public static string ToJson(object value, bool prettyPrint = false, bool escapeUnicode = false)
		{
			LitJson.JsonWriter writer = new LitJson.JsonWriter();
			writer.PrettyPrint = prettyPrint;
			writer.Writer.StringEscapeHandling = escapeUnicode ? StringEscapeHandling.EscapeNonAscii : StringEscapeHandling.Default;
			JsonMapper.ToJson(value, writer);
			return writer.ToString();
		}
	}
}
