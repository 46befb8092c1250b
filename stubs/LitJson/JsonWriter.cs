// Stand-in for the LitJson library (the part src/LitJson lacks): JsonWriter, compact JSON text written through Newtonsoft.Json.
using System.Globalization;
using System.IO;
using NJ = Newtonsoft.Json;

namespace LitJson
{
	public class JsonWriter
	{
		private readonly StringWriter _text = new StringWriter(CultureInfo.InvariantCulture);
		internal readonly NJ.JsonTextWriter Writer;

		public JsonWriter() { Writer = new NJ.JsonTextWriter(_text); }

		public bool PrettyPrint
		{
			get { return Writer.Formatting == NJ.Formatting.Indented; }
			// Indented output uses Newtonsoft's two spaces per level, where LitJson indents four.
			set { Writer.Formatting = value ? NJ.Formatting.Indented : NJ.Formatting.None; }
		}

		public override string ToString()
		{
			Writer.Flush();
			return _text.ToString();
		}
	}
}
