// Stand-in for the game's servers (not rebuilt): the HTTP gateways, i18n, images, asset bundles and bank callback on
// 127.0.0.1, plus the SmartFox socket (SfsServer). Hosted by Program.cs or in-process by tests and start/.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security;
using System.Text;

namespace StandInServer;

public class GameServer {
	static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
	// A bundle's signature and nothing in it.
	static readonly byte[] BlankBundle = Encoding.ASCII.GetBytes("UnityFS\0");

	HttpServer http;
	int sfsPort;
	public SfsServer Sfs;
	public Store Store;
	public readonly ArrayList BankCallbacks = new ArrayList();

	public int HttpPort { get { return http.Port; } }
	public int SfsPort { get { return Sfs.Port; } }
	public string BaseUrl { get { return "http://127.0.0.1:" + HttpPort; } }

	public GameServer(int httpPort = 0, int sfsPort = 0, string dataFile = null) {
		Store = new Store(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
		http = new HttpServer(httpPort, Handle);
		this.sfsPort = sfsPort;
	}

	public void Start() {
		http.Start();
		Sfs = new SfsServer(this, sfsPort);
		Sfs.Start();
	}

	public void Stop() {
		http.Stop();
		if (Sfs != null) Sfs.Stop();
	}

	// The gddefines sent to the app: data.json's, plus where the SmartFox server listens.
	public Hashtable Defines() {
		Hashtable d = (Hashtable)((Hashtable)Store.Data["gddefines"]).Clone();
		d["SMARTFOX_SOCIAL_IP"] = Define("string", "127.0.0.1");
		d["SMARTFOX_SOCIAL_PORT"] = Define("number", SfsPort);
		d["SMARTFOX_SOCIAL_PORT_WS"] = Define("number", SfsPort);
		d["SMARTFOX_BLUEBOX_PORT"] = Define("number", HttpPort);
		return d;
	}

	static Hashtable Define(string type, object value) {
		Hashtable h = new Hashtable();
		h["type"] = type;
		h["value"] = value;
		return h;
	}

	HttpResponse Handle(HttpRequest req) {
		string path = req.Path.ToLowerInvariant();
		if (path.EndsWith("toxml.php")) return HttpResponse.Text(ToXml(req.Field("lang")), "text/xml; charset=utf-8");
		if (path.Contains("/callback_") && path.EndsWith(".php")) {
			// The billing server: it keeps each callback's form (receipt, cout, currency, jid, site) and refuses it.
			lock (BankCallbacks) BankCallbacks.Add(req.Fields);
			Console.WriteLine("[server] bank receipt refused");
			return HttpResponse.Text("{\"result\":false,\"error\":\"receipt refused\"}", "application/json");
		}
		if (req.Field("class") != null && req.Field("method") != null) return Json200(OldGateway(req));
		if (req.Field("action") != null) return NewGateway(req);
		if (path.EndsWith(".png") || path.EndsWith(".jpg") || path.EndsWith(".jpeg")) return new HttpResponse { Body = BlankPng, ContentType = "image/png" };
		if (path.EndsWith(".unity3d")) return new HttpResponse { Body = BlankBundle, ContentType = "application/octet-stream" };
		Console.WriteLine("[server] 404 " + req.Method + " " + req.Path);
		return HttpResponse.Text("not found", "text/plain", 404);
	}

	static HttpResponse Json200(object o) {
		return HttpResponse.Text(Json.Write(o), "application/json; charset=utf-8");
	}

	string ToXml(string lang) {
		StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<resources>\n");
		lock (Store) {
			Hashtable texts = Store.UiTexts(lang);
			ArrayList keys = new ArrayList(texts.Keys);
			keys.Sort(StringComparer.Ordinal);
			foreach (string k in keys)
				sb.Append("<string key=\"").Append(SecurityElement.Escape(k)).Append("\"><![CDATA[").Append(((string)texts[k]).Replace("]]>", "]]]]><![CDATA[>")).Append("]]></string>\n");
		}
		return sb.Append("</resources>\n").ToString();
	}

	// The old gateway (ULIB): form fields class, method and args (a JSON object holding device and device_id).
	object OldGateway(HttpRequest req) {
		string command = req.Field("class") + "_" + req.Field("method");
		Call call = new Call { Server = this, Store = Store };
		string args = req.Field("args");
		if (!string.IsNullOrEmpty(args)) call.Args = Json.Parse(args) as Hashtable ?? new Hashtable();
		call.DeviceId = call.Args["device_id"] as string;
		lock (Store) {
			call.Player = Store.FindPlayer(call.DeviceId);
			object reply = Run(typeof(Commands), command, call);
			if (reply is Hashtable) {
				reply = ((Hashtable)reply).Clone();
				((Hashtable)reply)["maintenance_game"] = Store.MaintenanceGame;
				((Hashtable)reply)["maintenance_social"] = Store.MaintenanceSocial;
			}
			return reply;
		}
	}

	// The new gateway (gateway.php): action and params (a JSON array), a PHP-like session cookie.
	HttpResponse NewGateway(HttpRequest req) {
		string action = req.Field("action");
		Call call = new Call { Server = this, Store = Store, Session = req.Cookie("PHPSESSID") };
		string ps = req.Field("params");
		if (!string.IsNullOrEmpty(ps)) call.Params = Json.Parse(ps) as ArrayList ?? new ArrayList();
		bool newSession = call.Session == null;
		if (newSession) call.Session = Store.RandomString(26);
		object result;
		lock (Store) {
			int pid;
			if (Store.Sessions.TryGetValue(call.Session, out pid)) call.Player = Store.GetPlayer(pid);
			result = Run(typeof(GatewayCommands), action, call);
		}
		HttpResponse res = result is IDictionary || result is IList ? Json200(result) : HttpResponse.Text(result.ToString(), "text/plain; charset=utf-8");
		if (newSession) res.SetCookie = "PHPSESSID=" + call.Session;
		return res;
	}

	static object Run(Type commands, string name, Call call) {
		MethodInfo m = commands.GetMethod(name, BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(Call) }, null);
		if (m == null) {
			Console.WriteLine("[server] unknown command " + name);
			Hashtable err = new Hashtable();
			err["success"] = false;
			err["error"] = "unknown command " + name;
			return err;
		}
		try {
			return m.Invoke(null, new object[] { call });
		} catch (TargetInvocationException e) {
			Console.WriteLine("[server] " + name + " failed: " + e.InnerException);
			Hashtable err = new Hashtable();
			err["success"] = false;
			err["error"] = "server error in " + name;
			return err;
		}
	}
}

// One gateway call: its arguments (old gateway: Args; new gateway: Params) and the player it comes from, if any.
public class Call {
	public GameServer Server;
	public Store Store;
	public Hashtable Args = new Hashtable();
	public ArrayList Params = new ArrayList();
	public string DeviceId, Session;
	public PlayerRec Player;

	public string Str(string key) {
		object v = Args[key];
		return v == null ? null : v.ToString();
	}

	public int Int(string key, int otherwise = 0) {
		int v;
		return Args[key] != null && int.TryParse(Args[key].ToString(), out v) ? v : otherwise;
	}
}
