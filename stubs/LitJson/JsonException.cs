// Stand-in for the LitJson library (the part src/LitJson lacks): JsonException, thrown for JSON that cannot be read or mapped.
using System;

namespace LitJson
{
	public class JsonException : Exception
	{
		public JsonException(string message, Exception inner = null) : base(message, inner) { }
	}
}
