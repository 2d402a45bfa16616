// Stand-in for the game's servers: JSON text <-> Hashtable/ArrayList/int/long/double/bool/string (keys written sorted).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace StandInServer;

public static class Json {
	static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static object Parse(string text) {
		using (JsonDocument doc = JsonDocument.Parse(text)) return From(doc.RootElement);
	}

	static object From(JsonElement e) {
		switch (e.ValueKind) {
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = From(p.Value);
				return h;
			case JsonValueKind.Array:
				ArrayList a = new ArrayList();
				foreach (JsonElement x in e.EnumerateArray()) a.Add(From(x));
				return a;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				int i; long l;
				if (e.TryGetInt32(out i)) return i;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string Write(object o) {
		StringBuilder sb = new StringBuilder();
		Write(sb, o);
		return sb.ToString();
	}

	static void Write(StringBuilder sb, object o) {
		if (o == null) sb.Append("null");
		else if (o is string) sb.Append(JsonSerializer.Serialize((string)o, Opts));
		else if (o is bool) sb.Append((bool)o ? "true" : "false");
		else if (o is double || o is float) sb.Append(Convert.ToDouble(o).ToString("R", CultureInfo.InvariantCulture));
		else if (o is IConvertible && !(o is char)) sb.Append(Convert.ToInt64(o).ToString(CultureInfo.InvariantCulture));
		else if (o is IDictionary) {
			IDictionary d = (IDictionary)o;
			List<string> keys = new List<string>();
			foreach (object k in d.Keys) keys.Add(k.ToString());
			keys.Sort(CompareKeys);
			sb.Append('{');
			for (int n = 0; n < keys.Count; n++) {
				if (n > 0) sb.Append(',');
				sb.Append(JsonSerializer.Serialize(keys[n], Opts)).Append(':');
				Write(sb, d.Contains(keys[n]) ? d[keys[n]] : d[int.Parse(keys[n])]);
			}
			sb.Append('}');
		} else if (o is IEnumerable) {
			sb.Append('[');
			bool first = true;
			foreach (object x in (IEnumerable)o) {
				if (!first) sb.Append(',');
				first = false;
				Write(sb, x);
			}
			sb.Append(']');
		} else sb.Append(JsonSerializer.Serialize(o.ToString(), Opts));
	}

	// Numeric keys in number order first, then the others in ordinal order.
	static int CompareKeys(string a, string b) {
		long x, y;
		bool na = long.TryParse(a, out x), nb = long.TryParse(b, out y);
		if (na && nb) return x.CompareTo(y);
		if (na != nb) return na ? -1 : 1;
		return string.CompareOrdinal(a, b);
	}
}
