// Stand-in for the SmartFox server's SFSObject/SFSArray: typed values (the CLR type is the SFS type) and the
// line-JSON codec shared with the Sfs2X client stand-in ({key: [typeCode, value]}, codes b,i,l,f,d,s,o,a,n).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace StandInServer;

public class SfsObj {
	public readonly Dictionary<string, object> Data = new Dictionary<string, object>();

	public SfsObj Put(string key, object value) {
		Data[key] = value;
		return this;
	}

	public object Get(string key) {
		object v;
		Data.TryGetValue(key, out v);
		return v;
	}

	public int Int(string key) { object v = Get(key); return v == null ? 0 : Convert.ToInt32(v); }
	public long Long(string key) { object v = Get(key); return v == null ? 0 : Convert.ToInt64(v); }
	public string Str(string key) { return Get(key) as string; }
	public bool Bool(string key) { object v = Get(key); return v is bool && (bool)v; }

	public void Write(Utf8JsonWriter w) {
		w.WriteStartObject();
		foreach (KeyValuePair<string, object> kv in Data) {
			w.WritePropertyName(kv.Key);
			WriteValue(w, kv.Value);
		}
		w.WriteEndObject();
	}

	public static SfsObj Read(JsonElement e) {
		SfsObj o = new SfsObj();
		if (e.ValueKind == JsonValueKind.Object)
			foreach (JsonProperty p in e.EnumerateObject()) o.Data[p.Name] = ReadValue(p.Value);
		return o;
	}

	static void WriteValue(Utf8JsonWriter w, object v) {
		w.WriteStartArray();
		if (v == null) w.WriteStringValue("n");
		else if (v is bool) { w.WriteStringValue("b"); w.WriteBooleanValue((bool)v); }
		else if (v is int) { w.WriteStringValue("i"); w.WriteNumberValue((int)v); }
		else if (v is long) { w.WriteStringValue("l"); w.WriteNumberValue((long)v); }
		else if (v is float) { w.WriteStringValue("f"); w.WriteNumberValue((float)v); }
		else if (v is double) { w.WriteStringValue("d"); w.WriteNumberValue((double)v); }
		else if (v is string) { w.WriteStringValue("s"); w.WriteStringValue((string)v); }
		else if (v is SfsObj) { w.WriteStringValue("o"); ((SfsObj)v).Write(w); }
		else if (v is List<object>) {
			w.WriteStringValue("a");
			w.WriteStartArray();
			foreach (object item in (List<object>)v) WriteValue(w, item);
			w.WriteEndArray();
		}
		else throw new ArgumentException("Unsupported SFS value type " + v.GetType());
		w.WriteEndArray();
	}

	static object ReadValue(JsonElement e) {
		string code = e[0].GetString();
		if (code == "n") return null;
		JsonElement v = e[1];
		switch (code) {
		case "b": return v.GetBoolean();
		case "i": return v.GetInt32();
		case "l": return v.GetInt64();
		case "f": return v.GetSingle();
		case "d": return v.GetDouble();
		case "s": return v.GetString();
		case "o": return Read(v);
		case "a":
			List<object> a = new List<object>();
			foreach (JsonElement item in v.EnumerateArray()) a.Add(ReadValue(item));
			return a;
		}
		throw new FormatException("Unknown SFS type code " + code);
	}
}
