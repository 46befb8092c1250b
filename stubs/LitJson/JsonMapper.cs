// Stand-in for the LitJson library (the part src/LitJson lacks): JsonMapper, JSON text to JsonData or to the game's classes and back, through Newtonsoft.Json.
using System;
using System.IO;
using System.Reflection;
using NJ = Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
	public static class JsonMapper
	{
		private static readonly NJ.JsonSerializer _serializer = NJ.JsonSerializer.Create(new NJ.JsonSerializerSettings
		{
			ContractResolver = new MemberResolver(),
			DateParseHandling = NJ.DateParseHandling.None,
			Converters = { new JsonDataConverter() }
		});

		public static JsonData ToObject(string json)
		{
			return read(json, r =>
			{
				if (!r.Read()) throw new JsonException("Input doesn't evaluate to proper JSON text");
				return JsonData.read(r);
			});
		}

		public static T ToObject<T>(string json)
		{
			return read(json, r => _serializer.Deserialize<T>(r));
		}

		public static string ToJson(object obj)
		{
			JsonWriter writer = new JsonWriter();
			ToJson(obj, writer);
			return writer.ToString();
		}

		public static void ToJson(object obj, JsonWriter writer)
		{
			_serializer.Serialize(writer.Writer, obj);
		}

		private static T read<T>(string json, Func<NJ.JsonReader, T> parse)
		{
			try
			{
				using (NJ.JsonTextReader reader = new NJ.JsonTextReader(new StringReader(json)) { DateParseHandling = NJ.DateParseHandling.None })
				{
					return parse(reader);
				}
			}
			catch (NJ.JsonException e)
			{
				throw new JsonException(e.Message, e);
			}
		}

		// As LitJson: a property with a setter of any visibility is filled. Delegates are not data and are left out.
		private class MemberResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, NJ.MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				if (member is PropertyInfo info && info.SetMethod != null) property.Writable = true;
				if (typeof(Delegate).IsAssignableFrom(property.PropertyType)) property.Ignored = true;
				return property;
			}
		}

		private class JsonDataConverter : NJ.JsonConverter
		{
			public override bool CanConvert(Type objectType) { return objectType == typeof(JsonData); }

			public override object ReadJson(NJ.JsonReader reader, Type objectType, object existingValue, NJ.JsonSerializer serializer)
			{
				return JsonData.read(reader);
			}

			public override void WriteJson(NJ.JsonWriter writer, object value, NJ.JsonSerializer serializer)
			{
				((JsonData)value).write(writer);
			}
		}
	}
}
