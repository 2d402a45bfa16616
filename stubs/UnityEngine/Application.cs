// Stand-in for the Unity engine (a host program, not rebuilt): Application (from EngineHost's settings; OpenURL,
// ExternalCall and Quit are logged and recorded), PlayerPrefs (a file under persistentDataPath), SystemInfo,
// Resources (missing art: a blank asset), Handheld, Security, and the enums they use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage {
		Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Polish = 30, Portuguese = 31, Russian = 33,
		Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41
	}

	public enum ThreadPriority { Low = 0 }

	public static class Application {
		public static string persistentDataPath {
			get {
				string p = Path.GetFullPath(EngineHost.PersistentDataPath).TrimEnd('/', '\\');
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isConsolePlatform { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }

		public static void OpenURL(string url) {
			Debug.Log("[Application] OpenURL " + url);
			EngineHost.OpenedUrls.Add(url);
		}
		public static void ExternalCall(string functionName, params object[] args) {
			Debug.Log("[Application] ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
			EngineHost.ExternalCalls.Add(functionName);
		}
		/// <summary>
		/// Unity ends the player on Quit; here the call is only logged and recorded, so code after
		/// it keeps running.
		/// </summary>
		public static void Quit() {
			Debug.Log("[Application] Quit");
			EngineHost.ExternalCalls.Add("Quit");
		}
	}

	// Kept as "i:", "f:" or "s:" + value in PlayerPrefs.json, written on every change.
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static string FilePath() { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		static Dictionary<string, string> Prefs() {
			string file = FilePath();
			if (prefs == null || loadedFrom != file) {
				prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				loadedFrom = file;
			}
			return prefs;
		}
		internal static void Reload() { prefs = null; }
		/// <summary>
		/// Unity writes prefs to disk on Save or on quit; this stub rewrites the whole file on each
		/// Set.
		/// </summary>
		static void Set(string key, string value) {
			Prefs()[key] = value;
			File.WriteAllText(FilePath(), JsonSerializer.Serialize(prefs));
		}
		static string Get(string key, string kind) {
			string v;
			return Prefs().TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(2) : null;
		}

		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
		public static void DeleteKey(string key) {
			if (Prefs().Remove(key)) File.WriteAllText(FilePath(), JsonSerializer.Serialize(prefs));
		}
		public static int GetInt(string key) { string v = Get(key, "i:"); return v == null ? 0 : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { string v = Get(key, "f:"); return v == null ? 0f : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return Get(key, "s:") ?? ""; }
		public static void SetInt(string key, int v) { Set(key, "i:" + v.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float v) { Set(key, "f:" + v.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string v) { Set(key, "s:" + v); }
	}

	public static class SystemInfo {
		public static string deviceModel { get { return "Stand-in Android device"; } }
		// Stable for one machine and one data folder (a fresh folder is a fresh device).
		public static string deviceUniqueIdentifier {
			get {
				byte[] h = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
		/// <summary>
		/// A fixed 0 here, where Unity reports the graphics device's id.
		/// </summary>
		public static int graphicsDeviceID { get { return 0; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public static class Resources {
		// No resources are shipped: an asset type gets a blank instance named after the path, anything else null.
		public static T Load<T>(string path) where T : Object {
			Type t = typeof(T);
			if (t.IsAbstract || typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t)) return null;
			T asset;
			try { asset = (T)Activator.CreateInstance(t, true); } catch (MissingMethodException) { return null; }
			asset.name = path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
			return asset;
		}
	}

	public static class Handheld {
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { Debug.Log("[Handheld] SetActivityIndicatorStyle " + style); }
		public static void StartActivityIndicator() { Debug.Log("[Handheld] StartActivityIndicator"); }
		public static void StopActivityIndicator() { Debug.Log("[Handheld] StopActivityIndicator"); }
		/// <summary>
		/// Only logged here; nothing vibrates.
		/// </summary>
		public static void Vibrate() { Debug.Log("[Handheld] Vibrate"); }
	}

	public static class Security {
		// Only the web player needed a socket policy; elsewhere Unity answers true.
		public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) { return true; }
	}
}
