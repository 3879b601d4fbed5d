// Stand-in for MiniJSON's MiniJSON.Json, working through System.Text.Json: objects are
// Dictionary<string, object>, arrays List<object>, integers long, other numbers double.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			if (json == null) return null;
			try {
				// Nesting deeper than 64 levels fails here and gives null; MiniJSON has no such
				// limit.
				using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
			}
			catch (JsonException) {
				return null;
			}
		}

		static object Read(JsonElement e) {
			switch (e.ValueKind) {
				// A repeated key throws ArgumentException here, which the catch above does not
				// take, unlike MiniJSON, which keeps the last value.
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj, bool pretty = false) {
			var stream = new MemoryStream();
			var options = new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var w = new Utf8JsonWriter(stream, options)) Write(w, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object obj) {
			switch (obj) {
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case IDictionary d:
					w.WriteStartObject();
					foreach (DictionaryEntry entry in d) {
						w.WritePropertyName(entry.Key.ToString());
						Write(w, entry.Value);
					}
					w.WriteEndObject();
					break;
				case IList list:
					w.WriteStartArray();
					foreach (var item in list) Write(w, item);
					w.WriteEndArray();
					break;
				case sbyte or byte or short or ushort or int or uint or long: w.WriteNumberValue(System.Convert.ToInt64(obj)); break;
				case ulong u: w.WriteNumberValue(u); break;
				case float f when float.IsFinite(f): w.WriteNumberValue(f); break;
				case double n when double.IsFinite(n): w.WriteNumberValue(n); break;
				case decimal m: w.WriteNumberValue(m); break;
				default: w.WriteStringValue(obj.ToString()); break;
			}
		}
	}
}
