using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using LitJson;

namespace utils
{
	/// <summary>
	/// Reads JsonData the way the server sends it: numbers may come as strings, lists as arrays or as objects.
	/// </summary>
	public static class JsonDataAdapter
	{
		public static bool hasOwnProperty(this JsonData data, string key)
		{
			// False for null and for any non-object, so any value may be tested.
			return data != null && data.IsObject && data.ContainsKey(key);
		}

		public static void removeProperty(this JsonData data, string key)
		{
			if (hasOwnProperty(data, key))
			{
				((IDictionary)data).Remove(key);
			}
		}

		/// <summary>
		/// The items of an array or the values of an object; nothing for any other value.
		/// </summary>
		public static JsonData[] toArray(this JsonData data)
		{
			if (data == null || !(data.IsArray || data.IsObject))
			{
				return new JsonData[0];
			}
			JsonData[] result = new JsonData[data.Count];
			for (int i = 0; i < result.Length; i++)
			{
				// The int indexer also reads an object's values, in their stored order.
				result[i] = data[i];
			}
			return result;
		}

		public static string[] toStringArray(JsonData data)
		{
			// Null items stay null; numbers and booleans come back as their text.
			return toArray(data).Select(item => item == null ? null : item.ToString()).ToArray();
		}

		public static string[] extractStringArray(JsonData data)
		{
			return toStringArray(data);
		}

		public static int toInt(JsonData data)
		{
			// The cast truncates toward zero: "3.9" gives 3.
			return (int)toNumber(data);
		}

		public static long toLong(JsonData data)
		{
			// Integer data is cast directly, keeping every digit; strings and doubles go through
			// double, which loses precision above 2^53.
			return data != null && (data.IsInt || data.IsLong) ? (long)data : (long)toNumber(data);
		}

		// A number, a numeric string or a boolean as a number; 0 for anything else.
		private static double toNumber(JsonData data)
		{
			if (data == null)
			{
				return 0;
			}
			if (data.IsInt || data.IsLong || data.IsDouble)
			{
				return data.IsInt ? (int)data : data.IsLong ? (long)data : (double)data;
			}
			if (data.IsBoolean)
			{
				return (bool)data ? 1 : 0;
			}
			double value;
			// Invariant culture, so "1.5" reads the same on any device locale; unparsable text
			// gives 0.
			return data.IsString && double.TryParse((string)data, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
		}
	}
}
