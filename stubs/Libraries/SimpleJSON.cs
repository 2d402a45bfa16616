// Stand-in for the SimpleJSON library (old JSONClass/JSONData/JSONBinaryTag form), written from its callers:
// parse, serialise, and the lazy "missing key" node that equals null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON {
	public enum JSONBinaryTag { Array = 1, Class = 2, Value = 3, IntValue = 4, DoubleValue = 5, BoolValue = 6, FloatValue = 7 }

	public class JSONNode {
		internal static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null); } set { Add(value); } }
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { Add(aKey, value); } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual JSONBinaryTag Tag { get { return JSONBinaryTag.Value; } }
		internal virtual bool IsNull { get { return false; } }

		public virtual void Add(string aKey, JSONNode aItem) { }
		public virtual void Add(JSONNode aItem) { Add("", aItem); }
		public virtual JSONNode Remove(int aIndex) { return null; }
		public virtual IEnumerable<JSONNode> Children { get { yield break; } }

		public virtual int AsInt {
			get {
				int i; double d;
				// In this stub, text that is not an integer but parses as a number is truncated,
				// so "3.5" gives 3; the library's AsInt tries only an integer parse and gives 0
				// for it.
				if (int.TryParse(Value, NumberStyles.Integer, Inv, out i)) return i;
				return double.TryParse(Value, NumberStyles.Float, Inv, out d) ? (int)d : 0;
			}
		}
		public virtual float AsFloat { get { float f; return float.TryParse(Value, NumberStyles.Float, Inv, out f) ? f : 0f; } }
		public virtual double AsDouble { get { double d; return double.TryParse(Value, NumberStyles.Float, Inv, out d) ? d : 0d; } }
		public virtual bool AsBool {
			get {
				bool b; double d;
				// A numeric value counts as true only when it is not zero here, so "0" gives
				// false; the library goes straight from the bool parse to the non-empty test,
				// which makes "0" true.
				if (bool.TryParse(Value, out b)) return b;
				if (double.TryParse(Value, NumberStyles.Float, Inv, out d)) return d != 0;
				return !string.IsNullOrEmpty(Value);
			}
		}
		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual JSONClass AsObject { get { return this as JSONClass; } }

		internal virtual void Write(StringBuilder sb) { }
		public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }

		public static implicit operator JSONNode(string s) { return s == null ? JSONData.Null() : new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d is null || d.IsNull ? null : d.Value; }

		// A missing key and a JSON null equal null; a string compares with a value node's text.
		public static bool operator ==(JSONNode a, object b) {
			// Unlike this stub, the library's operator treats only a missing key as equal to null
			// and otherwise compares by reference, so comparing a node with a string gives false
			// there.
			bool aNull = a is null || a.IsNull;
			if (b is null) return aNull;
			if (b is JSONNode) return ReferenceEquals(a, b) || (aNull && ((JSONNode)b).IsNull);
			if (b is string) return !aNull && a is JSONData && a.Value == (string)b;
			return false;
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		internal static void WriteString(StringBuilder sb, string s) {
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}

	public class JSONArray : JSONNode {
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex] {
			get { return aIndex < 0 || aIndex >= m_List.Count ? new JSONLazyCreator(this, null) : m_List[aIndex]; }
			set { if (aIndex < 0 || aIndex >= m_List.Count) Add(value); else m_List[aIndex] = value ?? JSONData.Null(); }
		}
		public override int Count { get { return m_List.Count; } }
		public override JSONBinaryTag Tag { get { return JSONBinaryTag.Array; } }
		public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem ?? JSONData.Null()); }
		public override JSONNode Remove(int aIndex) {
			if (aIndex < 0 || aIndex >= m_List.Count) return null;
			JSONNode n = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return n;
		}
		public override IEnumerable<JSONNode> Children { get { return m_List; } }
		public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }

		internal override void Write(StringBuilder sb) {
			sb.Append('[');
			for (int i = 0; i < m_List.Count; i++) {
				if (i > 0) sb.Append(',');
				m_List[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONClass : JSONNode {
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey] {
			get { JSONNode n; return aKey != null && m_Dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex] {
			get { return aIndex < 0 || aIndex >= m_Dict.Count ? new JSONLazyCreator(this, null) : m_Dict.ElementAt(aIndex).Value; }
			set { if (aIndex < 0 || aIndex >= m_Dict.Count) Add(value); else m_Dict[m_Dict.ElementAt(aIndex).Key] = value ?? JSONData.Null(); }
		}
		public override int Count { get { return m_Dict.Count; } }
		public override JSONBinaryTag Tag { get { return JSONBinaryTag.Class; } }
		public override void Add(string aKey, JSONNode aItem) {
			m_Dict[string.IsNullOrEmpty(aKey) ? Guid.NewGuid().ToString() : aKey] = aItem ?? JSONData.Null();
		}
		public override JSONNode Remove(int aIndex) {
			if (aIndex < 0 || aIndex >= m_Dict.Count) return null;
			KeyValuePair<string, JSONNode> e = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(e.Key);
			return e.Value;
		}
		public override IEnumerable<JSONNode> Children { get { return m_Dict.Values; } }
		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return m_Dict.GetEnumerator(); }
		public Dictionary<string, JSONNode> getDico() { return m_Dict; }

		internal override void Write(StringBuilder sb) {
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> e in m_Dict) {
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, e.Key);
				sb.Append(':');
				e.Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	public class JSONData : JSONNode {
		private string m_Data;
		private JSONBinaryTag m_Tag;
		private bool m_Null;

		public JSONData(string v) { m_Data = v ?? ""; m_Tag = JSONBinaryTag.Value; }
		public JSONData(float v) { m_Data = v.ToString("R", Inv); m_Tag = JSONBinaryTag.FloatValue; }
		public JSONData(double v) { m_Data = v.ToString("R", Inv); m_Tag = JSONBinaryTag.DoubleValue; }
		public JSONData(bool v) { m_Data = v ? "true" : "false"; m_Tag = JSONBinaryTag.BoolValue; }
		public JSONData(int v) { m_Data = v.ToString(Inv); m_Tag = JSONBinaryTag.IntValue; }
		internal JSONData(string v, JSONBinaryTag tag) { m_Data = v; m_Tag = tag; }
		internal static JSONData Null() { JSONData d = new JSONData(""); d.m_Null = true; return d; }

		public override string Value { get { return m_Data; } set { m_Data = value ?? ""; m_Tag = JSONBinaryTag.Value; m_Null = false; } }
		public override JSONBinaryTag Tag { get { return m_Tag; } }
		internal override bool IsNull { get { return m_Null; } }

		internal override void Write(StringBuilder sb) {
			if (m_Null) sb.Append("null");
			else if (m_Tag == JSONBinaryTag.Value) WriteString(sb, m_Data);
			else sb.Append(m_Data);
		}
	}

	// What a missing key or index gives: equals null, reads as empty, and writing through it creates the value in its parent.
	internal class JSONLazyCreator : JSONNode {
		private JSONNode m_Parent;
		private string m_Key;
		private JSONNode m_Made;

		public JSONLazyCreator(JSONNode parent, string key) { m_Parent = parent; m_Key = key; }

		private T Make<T>() where T : JSONNode, new() {
			if (!(m_Made is null)) return m_Made as T;
			T n = new T();
			m_Made = n;
			if (m_Parent is null) return n;
			if (m_Key == null) m_Parent.Add(n); else m_Parent.Add(m_Key, n);
			return n;
		}

		public override JSONNode this[int aIndex] {
			get { return m_Made is null ? new JSONLazyCreator(this, null) : m_Made[aIndex]; }
			set { if (m_Made is null) Make<JSONArray>().Add(value); else m_Made[aIndex] = value; }
		}
		public override JSONNode this[string aKey] {
			get { return m_Made is null ? new JSONLazyCreator(this, aKey) : m_Made[aKey]; }
			set { if (m_Made is null) Make<JSONClass>().Add(aKey, value); else m_Made[aKey] = value; }
		}
		public override void Add(string aKey, JSONNode aItem) { if (m_Made is null) Make<JSONClass>(); m_Made.Add(aKey, aItem); }
		public override void Add(JSONNode aItem) { if (m_Made is null) Make<JSONArray>(); m_Made.Add(aItem); }
		public override int Count { get { return m_Made is null ? 0 : m_Made.Count; } }
		public override IEnumerable<JSONNode> Children { get { return m_Made is null ? base.Children : m_Made.Children; } }
		internal override bool IsNull { get { return m_Made is null; } }
		public override JSONArray AsArray { get { return Make<JSONArray>(); } }
		public override JSONClass AsObject { get { return Make<JSONClass>(); } }
		internal override void Write(StringBuilder sb) { if (!(m_Made is null)) m_Made.Write(sb); }
	}

	public static class JSON {
		// Gives null when the text is empty or not valid JSON.
		public static JSONNode Parse(string aJSON) {
			// Malformed text that the library rejects, such as unbalanced brackets or quotes,
			// throws an exception there; in this stub every parse failure is caught below and
			// gives null.
			if (string.IsNullOrEmpty(aJSON)) return null;
			try {
				int i = 0;
				JSONNode n = ReadValue(aJSON, ref i);
				SkipWs(aJSON, ref i);
				return i == aJSON.Length ? n : null;
			} catch (Exception) {
				return null;
			}
		}

		private static void SkipWs(string s, ref int i) {
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		private static JSONNode ReadValue(string s, ref int i) {
			SkipWs(s, ref i);
			char c = s[i];
			if (c == '{') {
				JSONClass o = new JSONClass();
				i++;
				SkipWs(s, ref i);
				if (s[i] == '}') { i++; return o; }
				while (true) {
					SkipWs(s, ref i);
					if (s[i] != '"') throw new FormatException();
					string key = ReadString(s, ref i);
					SkipWs(s, ref i);
					if (s[i++] != ':') throw new FormatException();
					o.Add(key, ReadValue(s, ref i));
					SkipWs(s, ref i);
					c = s[i++];
					if (c == '}') return o;
					if (c != ',') throw new FormatException();
				}
			}
			if (c == '[') {
				JSONArray a = new JSONArray();
				i++;
				SkipWs(s, ref i);
				if (s[i] == ']') { i++; return a; }
				while (true) {
					a.Add(ReadValue(s, ref i));
					SkipWs(s, ref i);
					c = s[i++];
					if (c == ']') return a;
					if (c != ',') throw new FormatException();
				}
			}
			if (c == '"') return new JSONData(ReadString(s, ref i));
			if (Word(s, ref i, "true")) return new JSONData(true);
			if (Word(s, ref i, "false")) return new JSONData(false);
			if (Word(s, ref i, "null")) return JSONData.Null();
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
			string num = s.Substring(start, i - start);
			double d;
			if (num.Length == 0 || !double.TryParse(num, NumberStyles.Float, JSONNode.Inv, out d)) throw new FormatException();
			int n;
			return new JSONData(num, int.TryParse(num, NumberStyles.AllowLeadingSign, JSONNode.Inv, out n) ? JSONBinaryTag.IntValue : JSONBinaryTag.DoubleValue);
		}

		private static bool Word(string s, ref int i, string w) {
			if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
			i += w.Length;
			return true;
		}

		private static string ReadString(string s, ref int i) {
			StringBuilder sb = new StringBuilder();
			i++;
			while (true) {
				char c = s[i++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				c = s[i++];
				switch (c) {
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, JSONNode.Inv));
						i += 4;
						break;
					default: sb.Append(c); break;
				}
			}
		}
	}
}
