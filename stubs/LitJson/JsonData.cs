// Stand-in for the LitJson library (the part src/LitJson lacks): JsonData, a JSON value, object or array.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using NJ = Newtonsoft.Json;

namespace LitJson
{
	public class JsonData : IJsonWrapper, IEquatable<JsonData>
	{
		private JsonType _type;
		private object _value;
		private List<JsonData> _list;
		private OrderedDictionary<string, JsonData> _object;

		public JsonData() { }
		public JsonData(bool value) { _type = JsonType.Boolean; _value = value; }
		public JsonData(int value) { _type = JsonType.Int; _value = value; }
		public JsonData(long value) { _type = JsonType.Long; _value = value; }
		public JsonData(double value) { _type = JsonType.Double; _value = value; }
		public JsonData(string value) { _type = JsonType.String; _value = value; }

		public bool IsArray { get { return _type == JsonType.Array; } }
		public bool IsBoolean { get { return _type == JsonType.Boolean; } }
		public bool IsDouble { get { return _type == JsonType.Double; } }
		public bool IsInt { get { return _type == JsonType.Int; } }
		public bool IsLong { get { return _type == JsonType.Long; } }
		public bool IsObject { get { return _type == JsonType.Object; } }
		public bool IsString { get { return _type == JsonType.String; } }

		public JsonType GetJsonType() { return _type; }

		// Changing the type resets the value to that type's empty value.
		public void SetJsonType(JsonType type)
		{
			if (_type == type) return;
			_type = type;
			_list = type == JsonType.Array ? new List<JsonData>() : null;
			_object = type == JsonType.Object ? new OrderedDictionary<string, JsonData>() : null;
			_value = type switch
			{
				JsonType.Int => 0, JsonType.Long => 0L, JsonType.Double => 0.0, JsonType.Boolean => false, _ => null
			};
		}

		private OrderedDictionary<string, JsonData> dict()
		{
			if (_type == JsonType.None) SetJsonType(JsonType.Object);
			if (_type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
			return _object;
		}

		private List<JsonData> list()
		{
			if (_type == JsonType.None) SetJsonType(JsonType.Array);
			if (_type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
			return _list;
		}

		private ICollection collection()
		{
			if (_type == JsonType.Array) return _list;
			if (_type == JsonType.Object) return _object;
			throw new InvalidOperationException("Instance of JsonData is not a collection");
		}

		private static JsonData wrap(object value)
		{
			return value == null || value is JsonData ? (JsonData)value : new JsonData { _type = typeOf(value), _value = value };
		}

		private static JsonType typeOf(object value)
		{
			return value switch
			{
				bool => JsonType.Boolean, int => JsonType.Int, long => JsonType.Long, double => JsonType.Double,
				string => JsonType.String, _ => throw new ArgumentException("Unable to wrap " + value.GetType() + " in JsonData")
			};
		}

		public JsonData this[string key]
		{
			get { return dict()[key]; }
			set { dict()[key] = value; }
		}

		// On an object the index counts its properties in insertion order.
		public JsonData this[int index]
		{
			get { return _type == JsonType.Object ? _object.GetAt(index).Value : list()[index]; }
			set { if (_type == JsonType.Object) _object.SetAt(index, value); else list()[index] = value; }
		}

		public int Count { get { return collection().Count; } }
		public ICollection<string> Keys { get { return dict().Keys; } }
		public bool ContainsKey(string key) { return dict().ContainsKey(key); }
		public int Add(object value) { list().Add(wrap(value)); return _list.Count - 1; }
		public void Clear() { if (_type == JsonType.Object) _object.Clear(); else if (_type == JsonType.Array) _list.Clear(); }

		public IEnumerator GetEnumerator()
		{
			return collection().GetEnumerator();
		}

		public bool Equals(JsonData other)
		{
			if (other == null || other._type != _type) return false;
			return _type switch
			{
				JsonType.None => true, JsonType.Object => _object == other._object, JsonType.Array => _list == other._list,
				_ => Equals(_value, other._value)
			};
		}

		public string ToJson()
		{
			JsonWriter writer = new JsonWriter();
			ToJson(writer);
			return writer.ToString();
		}

		public void ToJson(JsonWriter writer) { write(writer.Writer); }

		/// <summary>
		/// Unlike LitJson, whose ToString gives placeholder text for objects, arrays and
		/// uninitialized data, this returns their JSON text; a double is written round-trip in the
		/// invariant culture rather than the current one.
		/// </summary>
		public override string ToString()
		{
			return _type switch
			{
				JsonType.Object or JsonType.Array or JsonType.None => ToJson(),
				JsonType.Double => ((double)_value).ToString("R", CultureInfo.InvariantCulture),
				_ => Convert.ToString(_value, CultureInfo.InvariantCulture)
			};
		}

		internal void write(NJ.JsonWriter w)
		{
			switch (_type)
			{
				case JsonType.Object:
					w.WriteStartObject();
					foreach (KeyValuePair<string, JsonData> pair in _object)
					{
						w.WritePropertyName(pair.Key);
						writeValue(w, pair.Value);
					}
					w.WriteEndObject();
					break;
				case JsonType.Array:
					w.WriteStartArray();
					foreach (JsonData item in _list) writeValue(w, item);
					w.WriteEndArray();
					break;
				case JsonType.None: w.WriteNull(); break;
				default: w.WriteValue(_value); break;
			}
		}

		private static void writeValue(NJ.JsonWriter w, JsonData value)
		{
			if (value == null) w.WriteNull(); else value.write(w);
		}

		// Reads the value at the reader's current token: an integer that fits is Int, a bigger one Long, a real Double.
		internal static JsonData read(NJ.JsonReader r)
		{
			JsonData data = new JsonData();
			switch (r.TokenType)
			{
				case NJ.JsonToken.StartObject:
					data.SetJsonType(JsonType.Object);
					while (r.Read() && r.TokenType != NJ.JsonToken.EndObject)
					{
						string key = (string)r.Value;
						r.Read();
						data._object[key] = read(r);
					}
					return data;
				case NJ.JsonToken.StartArray:
					data.SetJsonType(JsonType.Array);
					while (r.Read() && r.TokenType != NJ.JsonToken.EndArray) data._list.Add(read(r));
					return data;
				case NJ.JsonToken.Integer:
					long number = Convert.ToInt64(r.Value, CultureInfo.InvariantCulture);
					return number >= int.MinValue && number <= int.MaxValue ? new JsonData((int)number) : new JsonData(number);
				case NJ.JsonToken.Float: return new JsonData(Convert.ToDouble(r.Value, CultureInfo.InvariantCulture));
				case NJ.JsonToken.String: return new JsonData((string)r.Value);
				case NJ.JsonToken.Boolean: return new JsonData((bool)r.Value);
				case NJ.JsonToken.Null: return null;
				default: throw new JsonException("Unexpected JSON token " + r.TokenType);
			}
		}

		// Numbers convert among int, long and double (a real is truncated); any other kind of value does not.
		private static object scalar(JsonData data, JsonType type)
		{
			// LitJson's own casts refuse a Double for int or long and an Int or Long for double;
			// here all three casts accept any kind of number.
			bool numbers = data._type is JsonType.Int or JsonType.Long or JsonType.Double && type is JsonType.Int or JsonType.Long or JsonType.Double;
			if (data._type != type && !numbers) throw new InvalidCastException("Instance of JsonData doesn't hold a " + type);
			return data._value;
		}

		public static explicit operator bool(JsonData data) { return (bool)scalar(data, JsonType.Boolean); }
		public static explicit operator int(JsonData data) { object v = scalar(data, JsonType.Int); return v is double d ? (int)d : Convert.ToInt32(v); }
		public static explicit operator long(JsonData data) { object v = scalar(data, JsonType.Long); return v is double d ? (long)d : Convert.ToInt64(v); }
		public static explicit operator double(JsonData data) { return Convert.ToDouble(scalar(data, JsonType.Double)); }
		public static explicit operator string(JsonData data) { return (string)scalar(data, JsonType.String); }

		public static implicit operator JsonData(bool value) { return new JsonData(value); }
		public static implicit operator JsonData(int value) { return new JsonData(value); }
		public static implicit operator JsonData(long value) { return new JsonData(value); }
		public static implicit operator JsonData(double value) { return new JsonData(value); }
		public static implicit operator JsonData(string value) { return new JsonData(value); }

		bool IJsonWrapper.GetBoolean() { return (bool)this; }
		double IJsonWrapper.GetDouble() { return (double)this; }
		int IJsonWrapper.GetInt() { return (int)this; }
		long IJsonWrapper.GetLong() { return (long)this; }
		string IJsonWrapper.GetString() { return (string)this; }
		void IJsonWrapper.SetBoolean(bool val) { _type = JsonType.Boolean; _value = val; }
		void IJsonWrapper.SetDouble(double val) { _type = JsonType.Double; _value = val; }
		void IJsonWrapper.SetInt(int val) { _type = JsonType.Int; _value = val; }
		void IJsonWrapper.SetLong(long val) { _type = JsonType.Long; _value = val; }
		void IJsonWrapper.SetString(string val) { _type = JsonType.String; _value = val; }

		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		bool IDictionary.IsFixedSize { get { return false; } }
		bool IDictionary.IsReadOnly { get { return false; } }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		object IList.this[int index] { get { return this[index]; } set { this[index] = wrap(value); } }
		object IOrderedDictionary.this[int index] { get { return this[index]; } set { this[index] = wrap(value); } }
		object IDictionary.this[object key] { get { return this[(string)key]; } set { this[(string)key] = wrap(value); } }
		ICollection IDictionary.Keys { get { return dict().Keys; } }
		ICollection IDictionary.Values { get { return dict().Values; } }
		bool IList.Contains(object value) { return list().Contains(wrap(value)); }
		int IList.IndexOf(object value) { return list().IndexOf(wrap(value)); }
		void IList.Insert(int index, object value) { list().Insert(index, wrap(value)); }
		void IList.Remove(object value) { list().Remove(wrap(value)); }
		void IList.RemoveAt(int index) { list().RemoveAt(index); }
		void IOrderedDictionary.RemoveAt(int index) { dict().RemoveAt(index); }
		void IDictionary.Add(object key, object value) { dict().Add((string)key, wrap(value)); }
		bool IDictionary.Contains(object key) { return dict().ContainsKey((string)key); }
		void IDictionary.Remove(object key) { dict().Remove((string)key); }
		void IOrderedDictionary.Insert(int index, object key, object value) { dict().Insert(index, (string)key, wrap(value)); }
		void ICollection.CopyTo(Array array, int index) { collection().CopyTo(array, index); }
		IDictionaryEnumerator IDictionary.GetEnumerator() { return ((IDictionary)dict()).GetEnumerator(); }
		IDictionaryEnumerator IOrderedDictionary.GetEnumerator() { return ((IDictionary)dict()).GetEnumerator(); }
	}
}
