// Stand-in for the Unity engine (a host program, not rebuilt): the player loop (messages by name, coroutines,
// Invoke, Destroy, scene loads), Time and Debug. EngineHost is the stand-in's own entry: start/ and tests build
// objects and run frames with it; its clock only moves when a frame is run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
	public static class EngineHost {
		public static string PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), ".persistent");
		public static string WebServer;
		public static List<string> InstalledPackages = Packages();
		public static SystemLanguage Language = SystemLanguage.English;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static List<string> OpenedUrls = new List<string>();
		public static List<string> ExternalCalls = new List<string>();
		public static List<string> Errors = new List<string>();
		// Other stand-ins waiting for a reply from outside (a socket ...) add a check here; while one answers true,
		// RunFor/RunUntil hold the clock as for a web request. Not cleared by Reset.
		public static readonly List<Func<bool>> InFlight = new List<Func<bool>>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<WebJob> web = new List<WebJob>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<SceneEntry> scenes = new List<SceneEntry>();
		static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static SceneEntry pendingScene;
		static bool sceneLoaded;
		static int loading;
		internal static float clock, delta;
		internal static int frameCount, sceneIndex;
		internal static string sceneName = "";

		class Invocation { internal MonoBehaviour owner; internal string name; internal float due, rate; }
		class SceneEntry { internal int index; internal string name; internal Action build; }

		// One frame: web replies, a requested scene load, Start, FixedUpdate, Update, Invoke, coroutines,
		// LateUpdate, end-of-frame coroutines, then Destroy.
		public static void Frame(float dt = 0.02f) {
			clock += dt;
			delta = dt;
			frameCount++;
			foreach (WebJob j in web.ToArray()) if (j.finished) { web.Remove(j); j.Observe(); }
			if (pendingScene != null) LoadPendingScene();
			FlushDestroy();
			RunStarts();
			// FixedUpdate and WaitForFixedUpdate run exactly once per frame here, whatever dt is.
			// Unity instead runs them zero or more times per frame to keep a fixed timestep of
			// Time.fixedDeltaTime.
			Each("FixedUpdate");
			Resume(typeof(WaitForFixedUpdate));
			Each("Update");
			RunInvokes();
			Resume(null);
			Each("LateUpdate");
			Resume(typeof(WaitForEndOfFrame));
			FlushDestroy();
			Input.NextFrame();
		}

		// While a web request is in flight a frame waits ~2 ms of real time and leaves the clock alone.
		static void Step(float dt) {
			if (web.Count > 0 || InFlight.Exists(Busy)) { Thread.Sleep(2); Frame(0f); } else Frame(dt);
		}
		static bool Busy(Func<bool> check) {
			try { return check(); } catch (Exception) { return false; }
		}

		public static void RunFor(float seconds, float dt = 0.02f) {
			float end = clock + seconds;
			Stopwatch wall = Stopwatch.StartNew();
			while (clock < end - dt / 2 && wall.Elapsed.TotalSeconds < 60) Step(dt);
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds = 30f, float dt = 0.02f) {
			float end = clock + maxSeconds;
			Stopwatch wall = Stopwatch.StartNew();
			while (!done()) {
				if (clock >= end || wall.Elapsed.TotalSeconds >= 60) return false;
				Step(dt);
			}
			return true;
		}

		// Runs build as a scene load does: the objects it makes get Awake/OnEnable only once it is over, so the
		// fields it sets are there before Awake.
		public static void Build(Action build) {
			loading++;
			try { build(); } finally { loading--; }
			if (loading > 0) return;
			sceneLoaded = true;  // what a top-level build makes is the scene now loaded
			foreach (Behaviour b in behaviours.ToArray()) Activate(b);
		}

		// A prefab asset: outside the scene (no messages, not found), a template for Instantiate.
		public static GameObject Prefab(string name) { return new GameObject(name, false, true); }

		public static void RegisterScene(int index, string name, Action build) {
			scenes.RemoveAll(s => s.index == index);
			scenes.Add(new SceneEntry { index = index, name = name, build = build });
		}

		public static void Pause(bool paused) {
			foreach (Behaviour b in behaviours.ToArray())
				if (b.awoken && !b.destroyed && b.go.activeInHierarchy) Send(b, "OnApplicationPause", paused, true);
		}

		// The device's installed packages: UNITY_INSTALLED_PACKAGES, names separated by commas (none by default).
		static List<string> Packages() {
			return new List<string>((Environment.GetEnvironmentVariable("UNITY_INSTALLED_PACKAGES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
		}

		public static void Reset() {
			pendingScene = null;
			foreach (GameObject go in objects.ToArray()) if (go.tr.parentT == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
			web.Clear(); scenes.Clear(); sceneOps.Clear();
			clock = delta = 0; frameCount = 0; sceneIndex = 0; sceneName = ""; loading = 0; sceneLoaded = false;
			WebServer = null;
			InstalledPackages = Packages();
			Language = SystemLanguage.English;
			Platform = RuntimePlatform.Android;
			OpenedUrls = new List<string>();
			ExternalCalls = new List<string>();
			Errors = new List<string>();
			Application.runInBackground = false;
			Input.touchSupported = false;
			Application.targetFrameRate = -1;
			PlayerPrefs.Reload();
		}

		// ---- messages: the most derived method of the name, any visibility, taking nothing (or the value given)

		internal static bool Send(Object target, string name, object value, bool hasValue) {
			object result;
			return Send(target, name, value, hasValue, out result);
		}

		static bool Send(Object target, string name, object value, bool hasValue, out object result) {
			result = null;
			MethodInfo m = FindMethod(target.GetType(), name, value, hasValue);
			if (m == null) return false;
			try {
				result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
			}
			return true;
		}

		static MethodInfo FindMethod(Type type, string name, object value, bool hasValue) {
			MethodInfo[] found;
			if (!methods.TryGetValue((type, name), out found)) {
				found = new MethodInfo[0];
				for (Type t = type; t != null && found.Length == 0; t = t.BaseType)
					found = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
				methods[(type, name)] = found;
			}
			MethodInfo none = null;
			foreach (MethodInfo m in found) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none = m;
				else if (hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
			}
			return none;
		}

		internal static void LogException(Exception e) {
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static void Each(string message) {
			foreach (Behaviour b in behaviours.ToArray())
				if (b.live && b.started && !b.destroyed) Send(b, message, null, false);
		}

		static void RunStarts() {
			for (int pass = 0; pass < 100; pass++) {
				bool any = false;
				foreach (Behaviour b in behaviours.ToArray()) {
					if (!b.live || b.started || b.destroyed) continue;
					b.started = true;
					any = true;
					object r;
					Send(b, "Start", null, false, out r);
					if (r is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)r);
				}
				if (!any) break;
			}
		}

		// ---- activation

		internal static void Activate(Behaviour b) {
			if (loading > 0 || b.destroyed || !b.go.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Send(b, "Awake", null, false); }
			if (b.en && !b.live && !b.destroyed && b.go.activeInHierarchy) { b.live = true; Send(b, "OnEnable", null, false); }
		}

		static void Deactivate(Behaviour b) {
			if (b.live) { b.live = false; Send(b, "OnDisable", null, false); }
		}

		internal static void EnabledChanged(Behaviour b) {
			if (!b.awoken) return;
			if (b.en) Activate(b); else Deactivate(b);
		}

		// Brings the behaviours of go and its children in line with activeInHierarchy; deactivating an object stops
		// its coroutines.
		internal static void Refresh(GameObject go) {
			bool active = go.activeInHierarchy;
			foreach (Component c in go.comps.ToArray()) {
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed) continue;
				if (active) Activate(b); else { Deactivate(b); StopAll(b); }
			}
			foreach (Transform k in go.tr.kids.ToArray()) Refresh(k.go);
		}

		internal static void ChildrenChanged(Transform p) {
			if ((object)p == null || p.destroyed || !p.go.activeInHierarchy) return;
			foreach (Component c in p.go.comps.ToArray())
				if (c is Behaviour && ((Behaviour)c).awoken && !c.destroyed) Send(c, "OnTransformChildrenChanged", null, false);
		}

		// ---- destruction

		internal static void QueueDestroy(Object o) {
			if ((object)o == null || o.destroyed) return;
			if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (!doomed.Contains(o)) doomed.Add(o);
		}

		static void FlushDestroy() {
			while (doomed.Count > 0) {
				Object[] now = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in now) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o) {
			if ((object)o == null || o.destroyed) return;
			Component c = o as Component;
			GameObject go = o as GameObject;
			if (c is Transform) { QueueDestroy(c); return; }
			if (c != null) { Unmake(c); c.go.comps.Remove(c); return; }
			if (go == null) { o.destroyed = true; return; }
			List<GameObject> tree = new List<GameObject>();
			Gather(go, tree);
			foreach (GameObject g in tree) foreach (Component k in g.comps.ToArray()) if (k is Behaviour) Deactivate((Behaviour)k);
			// As in Unity, every OnDestroy of the tree runs while its other components are still there.
			foreach (GameObject g in tree) foreach (Component k in g.comps.ToArray()) if (k is Behaviour && ((Behaviour)k).awoken && !k.destroyed) Send(k, "OnDestroy", null, false);
			foreach (GameObject g in tree) {
				foreach (Component k in g.comps.ToArray()) Unmake(k, false);
				g.destroyed = true;
				objects.Remove(g);
			}
			Transform p = go.tr.parentT;
			if (p != null) { p.kids.Remove(go.tr); ChildrenChanged(p); }
		}

		static void Gather(GameObject go, List<GameObject> tree) {
			tree.Add(go);
			foreach (Transform k in go.tr.kids) Gather(k.go, tree);
		}

		static void Unmake(Component c, bool sendDestroy = true) {
			if (c.destroyed) return;
			Behaviour b = c as Behaviour;
			if (b != null) {
				Deactivate(b);
				if (b.awoken && sendDestroy) Send(b, "OnDestroy", null, false);
				StopAll(b);
				behaviours.Remove(b);
				invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
			}
			c.destroyed = true;
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) throw new NullReferenceException("routine is null");
			if ((object)owner.go == null || !owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.root = routine;
			co.stack.Push(routine);
			routines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine which) {
			foreach (Coroutine c in routines)
				if (ReferenceEquals(c.owner, owner) && (c == which || (routine != null && c.root == routine))) c.done = true;
		}

		static void StopAll(Behaviour b) {
			foreach (Coroutine c in routines) if (ReferenceEquals(c.owner, b)) c.done = true;
		}

		// Runs the coroutine until its next wait; a nested IEnumerator runs inside it, and a wait that is already
		// over (finished Coroutine, WWW, ...) goes on at once.
		static void Step(Coroutine co) {
			co.lastFrame = frameCount;
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception e) { LogException(e); co.done = true; break; }
				if (co.done) break;
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.wait = y;
				if (y is WaitForSeconds) co.until = clock + ((WaitForSeconds)y).seconds;
				if ((y is Coroutine || y is CustomYieldInstruction || y is AsyncOperation) && !Waiting(co)) continue;
				break;
			}
		}

		static bool Waiting(Coroutine co) {
			object y = co.wait;
			try {
				if (y is Coroutine) return !((Coroutine)y).done;
				if (y is CustomYieldInstruction) return ((CustomYieldInstruction)y).keepWaiting;
				if (y is AsyncOperation) return !((AsyncOperation)y).isDone;
			} catch (Exception e) {
				LogException(e);
				co.done = true;
			}
			return false;
		}

		// kind: WaitForFixedUpdate, WaitForEndOfFrame, or null for every other wait (resumed after Update, at the
		// earliest the frame after the coroutine last ran).
		static void Resume(Type kind) {
			foreach (Coroutine co in routines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				object y = co.wait;
				if ((y is WaitForFixedUpdate || y is WaitForEndOfFrame ? y.GetType() : null) != kind) continue;
				if (kind == null && (co.lastFrame == frameCount || (y is WaitForSeconds && clock < co.until) || Waiting(co))) continue;
				Step(co);
			}
			routines.RemoveAll(c => c.done);
		}

		// ---- Invoke

		internal static void Invoke(MonoBehaviour owner, string name, float time, float rate) {
			if (FindMethod(owner.GetType(), name, null, false) == null) {
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			invokes.Add(new Invocation { owner = owner, name = name, due = clock + time, rate = rate });
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (clock < i.due) continue;
				if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
				Send(i.owner, i.name, null, false);
			}
		}

		// ---- scenes: SceneManager asks, the load happens at the start of the next frame

		internal static AsyncOperation RequestScene(int index, string name) {
			SceneEntry e = scenes.Find(s => name == null ? s.index == index : s.name == name);
			if (e == null) {
				Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			pendingScene = e;
			AsyncOperation op = new AsyncOperation();
			sceneOps.Add(op);
			return op;
		}

		// Unity calls OnLevelWasLoaded after a load, not for the first scene.
		static void LoadPendingScene() {
			SceneEntry e = pendingScene;
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.tr.parentT == null && !go.keep && !go.asset) DestroyNow(go);
			sceneIndex = e.index;
			sceneName = e.name;
			bool reload = sceneLoaded;
			Build(e.build);
			if (reload)
				foreach (Behaviour b in behaviours.ToArray())
					if (b.awoken && !b.destroyed && b.go.activeInHierarchy) Send(b, "OnLevelWasLoaded", sceneIndex, true);
			// Every pending AsyncOperation is marked done in the frame the load runs, all at once.
			// In Unity an asynchronous load can take several frames and reports its progress
			// meanwhile.
			foreach (AsyncOperation op in sceneOps) op.isDone = true;
			sceneOps.Clear();
		}
	}

	public static class Time {
		public static float deltaTime { get { return EngineHost.delta; } }
		/// <summary>
		/// This stub has no timeScale, so the unscaled values are always equal to the scaled ones.
		/// In Unity they differ whenever Time.timeScale is not 1.
		/// </summary>
		public static float unscaledDeltaTime { get { return EngineHost.delta; } }
		public static float time { get { return EngineHost.clock; } }
		public static float unscaledTime { get { return EngineHost.clock; } }
		public static float realtimeSinceStartup { get { return EngineHost.clock; } }
	}

	// Prints to the console; errors are also kept in EngineHost.Errors.
	public static class Debug {
		/// <summary>
		/// Always false in this stub, whereas Unity reports true in the Editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		/// <summary>
		/// The context object is ignored here, and likewise by the LogWarning and LogError
		/// overloads. In Unity it ties the message to that object in the Editor's console.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) {
			string s = Text(message);
			List<string> errors = EngineHost.Errors;
			lock (errors) errors.Add(s);
			Console.WriteLine("Error: " + s);
		}
		public static void LogError(object message, Object context) { LogError(message); }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
