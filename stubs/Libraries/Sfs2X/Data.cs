// Stand-in for SmartFoxServer 2X client API (Sfs2X.Entities.Data): typed key/value objects. The CLR type of a value
// is its SFS type; on the wire an object is JSON {key: [typeCode, value]} (b,i,l,f,d,s,o,a,n).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Sfs2X.Entities.Data {
	public interface ISFSObject {
		bool ContainsKey(string key);
		string[] GetKeys();
		SFSDataWrapper GetData(string key);
		int GetInt(string key);
		long GetLong(string key);
		float GetFloat(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		ISFSObject GetSFSObject(string key);
		ISFSArray GetSFSArray(string key);
		void PutBool(string key, bool val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutUtfString(string key, string val);
	}

	public interface ISFSArray {
		int Size();
		object GetElementAt(int index);
	}

	/// <summary>
	/// This wrapper holds only the value. SmartFoxServer's SFSDataWrapper also carries a type code,
	/// which here follows from the value's CLR type.
	/// </summary>
	public class SFSDataWrapper {
		public object Data { get; private set; }

		public SFSDataWrapper(object data) {
			Data = data;
		}
	}

	public class SFSObject : ISFSObject {
		readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		public string[] GetKeys() { return new List<string>(data.Keys).ToArray(); }
		object Get(string key) { object v; data.TryGetValue(key, out v); return v; }
		public SFSDataWrapper GetData(string key) { return data.ContainsKey(key) ? new SFSDataWrapper(data[key]) : null; }
		// Value getters unbox exactly, so a value of another type throws InvalidCastException; a missing key gives 0.
		T Val<T>(string key) where T : struct { object v = Get(key); return v == null ? default(T) : (T)v; }
		public int GetInt(string key) { return Val<int>(key); }
		public long GetLong(string key) { return Val<long>(key); }
		public float GetFloat(string key) { return Val<float>(key); }
		public double GetDouble(string key) { return Val<double>(key); }
		public string GetUtfString(string key) { return (string)Get(key); }
		public ISFSObject GetSFSObject(string key) { return (ISFSObject)Get(key); }
		public ISFSArray GetSFSArray(string key) { return (ISFSArray)Get(key); }
		public void PutBool(string key, bool val) { data[key] = val; }
		public void PutInt(string key, int val) { data[key] = val; }
		public void PutLong(string key, long val) { data[key] = val; }
		public void PutUtfString(string key, string val) { data[key] = val; }

		/// <summary>
		/// Writes JSON, where SmartFoxServer's client encodes SFSObjects in its own binary format.
		/// </summary>
		internal void Write(Utf8JsonWriter w) {
			w.WriteStartObject();
			foreach (KeyValuePair<string, object> kv in data) {
				w.WritePropertyName(kv.Key);
				WireCodec.WriteValue(w, kv.Value);
			}
			w.WriteEndObject();
		}

		internal static SFSObject Read(JsonElement e) {
			SFSObject o = new SFSObject();
			if (e.ValueKind == JsonValueKind.Object)
				foreach (JsonProperty p in e.EnumerateObject()) o.data[p.Name] = WireCodec.ReadValue(p.Value);
			return o;
		}
	}

	/// <summary>
	/// Only Size and GetElementAt are offered, and only code in this assembly can add items.
	/// SmartFoxServer's SFSArray has typed Add and Get methods.
	/// </summary>
	public class SFSArray : ISFSArray {
		internal readonly List<object> items = new List<object>();

		public int Size() { return items.Count; }
		public object GetElementAt(int index) { return items[index]; }
	}

	static class WireCodec {
		internal static void WriteValue(Utf8JsonWriter w, object v) {
			w.WriteStartArray();
			if (v == null) w.WriteStringValue("n");
			else if (v is bool) { w.WriteStringValue("b"); w.WriteBooleanValue((bool)v); }
			else if (v is int) { w.WriteStringValue("i"); w.WriteNumberValue((int)v); }
			else if (v is long) { w.WriteStringValue("l"); w.WriteNumberValue((long)v); }
			else if (v is float) { w.WriteStringValue("f"); w.WriteNumberValue((float)v); }
			else if (v is double) { w.WriteStringValue("d"); w.WriteNumberValue((double)v); }
			else if (v is string) { w.WriteStringValue("s"); w.WriteStringValue((string)v); }
			else if (v is SFSObject) { w.WriteStringValue("o"); ((SFSObject)v).Write(w); }
			else if (v is SFSArray) {
				w.WriteStringValue("a");
				w.WriteStartArray();
				foreach (object item in ((SFSArray)v).items) WriteValue(w, item);
				w.WriteEndArray();
			}
			else throw new ArgumentException("Unsupported SFS value type " + v.GetType());
			w.WriteEndArray();
		}

		internal static object ReadValue(JsonElement e) {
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
			case "o": return SFSObject.Read(v);
			case "a":
				SFSArray a = new SFSArray();
				foreach (JsonElement item in v.EnumerateArray()) a.items.Add(ReadValue(item));
				return a;
			}
			throw new FormatException("Unknown SFS type code " + code);
		}
	}
}
