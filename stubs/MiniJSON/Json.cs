// Stand-in for MiniJSON (ANMiniJSON.Json) on System.Text.Json: objects as Dictionary<string, object>, arrays as List<object>.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace ANMiniJSON
{
	public static class Json
	{
		/// <summary>Whole numbers come back as long, other numbers as double; invalid JSON gives null.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		/// <summary>Writes dictionaries, lists, strings, ints and floats (invariant culture, round-trip) and null.</summary>
		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		/// <summary>
		/// Unlike MiniJSON, which writes bools as true/false and doubles and longs as numbers, this
		/// stub writes those types as their ToString text in quotes.
		/// </summary>
		static void Write(StringBuilder sb, object value)
		{
			if (value == null) sb.Append("null");
			else if (value is string) sb.Append(JsonSerializer.Serialize((string)value));
			else if (value is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, entry.Key.ToString());
					sb.Append(':');
					Write(sb, entry.Value);
				}
				sb.Append('}');
			}
			else if (value is IList)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IList)value)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
			}
			else if (value is float) sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is int) sb.Append(((int)value).ToString(CultureInfo.InvariantCulture));
			else Write(sb, value.ToString());
		}
	}
}
