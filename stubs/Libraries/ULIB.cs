// Stand-in for ULIB, the old HTTP gateway client that FGateway uses, written from its callers.
// Wire format (shared with stubs/Server): POST to host/folder/file the form fields class, method and args (the
// JSON text of the Hashtable); the JSON reply is decoded to Hashtable/ArrayList/int/long/double/bool/string/null
// and handed to the callback from a coroutine (null args are sent as {}). A transport error or an undecodable
// reply gives Hashtable {success:false, error:"..."}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SimpleJSON;
using UnityEngine;
using ULIB.Additions;

namespace ULIB {
	public delegate void RemoteCallback(object data);

	public interface IRemoteObject {
		void Call(string cls, string method, Hashtable args, RemoteCallback callback);
	}

	public static class Gateway {
		public static string AppName;
		public static string Host;
		internal static string Url;

		public static void Init(string host, string folder, string file) {
			Host = host;
			string url = host.Contains("://") ? host : "http://" + host;
			foreach (string part in new string[] { folder, file }) {
				if (!string.IsNullOrEmpty(part)) url = url.TrimEnd('/') + "/" + part.Trim('/');
			}
			Url = url;
		}

		public static bool PluginExists(string key) {
			return PluginManager.plugins.ContainsKey(key);
		}

		public static object GetSender(string name) {
			if (name != "FGWwwObject") return null;
			foreach (WebGatewayPlugin p in PluginManager.plugins.Values) return p.sender;
			return null;
		}
	}

	public static class PluginManager {
		internal static Dictionary<string, WebGatewayPlugin> plugins = new Dictionary<string, WebGatewayPlugin>();

		public static void AddPlugin(object plugin) {
			WebGatewayPlugin p = (WebGatewayPlugin)plugin;
			plugins[p.Key] = p;
		}
	}

	public class WebGatewayPlugin {
		public GameObject gameObject;
		internal FGWwwObject sender;

		public WebGatewayPlugin() {
			gameObject = new GameObject("WebGatewayPlugin");
			sender = new FGWwwObject(gameObject.AddComponent<GatewayRunner>());
		}

		public string Key { get { return "WebGatewayPlugin"; } }
	}

	internal class GatewayRunner : MonoBehaviour {
	}
}

namespace ULIB.Additions {
	public class FGWwwObject : IRemoteObject {
		private MonoBehaviour runner;

		internal FGWwwObject(MonoBehaviour runner) {
			this.runner = runner;
		}

		public void Call(string cls, string method, Hashtable args, RemoteCallback callback) {
			// A host reset may have destroyed the runner: make a new one.
			if (runner == null) {
				runner = new GameObject("WebGatewayPlugin").AddComponent<GatewayRunner>();
				UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
			}
			runner.StartCoroutine(Post(cls, method, args, callback));
		}

		private IEnumerator Post(string cls, string method, Hashtable args, RemoteCallback callback) {
			WWWForm form = new WWWForm();
			form.AddField("class", cls);
			form.AddField("method", method);
			StringBuilder sb = new StringBuilder();
			Write(sb, args ?? new Hashtable());
			form.AddField("args", sb.ToString());
			WWW www = new WWW(Gateway.Url, form);
			yield return www;
			object reply;
			if (!string.IsNullOrEmpty(www.error)) {
				reply = Failure(www.error);
			} else {
				JSONNode node = JSON.Parse(www.text);
				reply = node is null ? Failure("bad server reply") : Decode(node);
			}
			if (callback != null) callback(reply);
		}

		private static Hashtable Failure(string error) {
			Hashtable h = new Hashtable();
			h["success"] = false;
			h["error"] = error;
			return h;
		}

		private static object Decode(JSONNode n) {
			if (n == null) return null;
			switch (n.Tag) {
				case JSONBinaryTag.Class:
					Hashtable h = new Hashtable(new StableKeys());
					foreach (KeyValuePair<string, JSONNode> e in n.AsObject) h[e.Key] = Decode(e.Value);
					return h;
				case JSONBinaryTag.Array:
					ArrayList a = new ArrayList();
					foreach (JSONNode e in n.AsArray) a.Add(Decode(e));
					return a;
				case JSONBinaryTag.IntValue: return n.AsInt;
				case JSONBinaryTag.BoolValue: return n.AsBool;
				case JSONBinaryTag.Value: return n.Value;
				default:
					long l;
					if (long.TryParse(n.Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
					return n.AsDouble;
			}
		}

		private static void Write(StringBuilder sb, object o) {
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (o == null) sb.Append("null");
			else if (o is string || o is Enum || o is char) sb.Append(new JSONData(o.ToString()).ToString());
			else if (o is bool) sb.Append((bool)o ? "true" : "false");
			else if (o is float) sb.Append(((float)o).ToString("R", inv));
			else if (o is double) sb.Append(((double)o).ToString("R", inv));
			else if (Type.GetTypeCode(o.GetType()) >= TypeCode.SByte && Type.GetTypeCode(o.GetType()) <= TypeCode.Decimal) sb.Append(Convert.ToString(o, inv));
			else if (o is IDictionary) {
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)o) {
					if (!first) sb.Append(',');
					first = false;
					sb.Append(new JSONData(e.Key.ToString()).ToString()).Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
			} else if (o is IEnumerable) {
				sb.Append('[');
				bool first = true;
				foreach (object e in (IEnumerable)o) {
					if (!first) sb.Append(',');
					first = false;
					Write(sb, e);
				}
				sb.Append(']');
			} else sb.Append(new JSONData(o.ToString()).ToString());
		}
	}

	// Reply objects are plain Hashtables whose string keys hash the same in every run (string.GetHashCode differs per
	// process here), so the order in which a reply's keys enumerate is fixed, as on the engine's own runtime.
	class StableKeys : IEqualityComparer {
		public new bool Equals(object a, object b) { return object.Equals(a, b); }
		public int GetHashCode(object o) {
			string s = o as string;
			if (s == null) return o.GetHashCode();
			int h = 5381;
			foreach (char c in s) h = h * 33 + c;
			return h & 0x7fffffff;
		}
	}
}
