// Stand-in for the Unity engine's Android bridge (a device: plain stand-in). No Java here: a small model of the few
// Java objects the callers reach. Package checks answer from EngineHost.InstalledPackages; starting an activity is
// logged and recorded in EngineHost.OpenedUrls (the VIEW intent's URI, or "android-app://<package>").
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		internal readonly string cls;
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		internal AndroidJavaObject(string className, Dictionary<string, object> values) {
			cls = className;
			if (values != null) foreach (KeyValuePair<string, object> v in values) fields[v.Key] = v.Value;
		}
		/// <summary>
		/// Only android.content.Intent and android.graphics.Rect can be built here, and an Intent
		/// keeps just its first two arguments; Unity constructs any class found through JNI with
		/// any matching constructor.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) : this(className, (Dictionary<string, object>)null) {
			if (className == "android.content.Intent") {
				if (args.Length > 0) fields["action"] = args[0];
				if (args.Length > 1) fields["data"] = args[1];
			} else if (className == "android.graphics.Rect") {
				fields["left"] = fields["top"] = fields["right"] = fields["bottom"] = 0;
			} else throw Java("java.lang.ClassNotFoundException: " + className);
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		public T Get<T>(string fieldName) {
			object v;
			if (!fields.TryGetValue(fieldName, out v)) throw Java("java.lang.NoSuchFieldError: no field '" + fieldName + "' in class " + cls);
			return (T)v;
		}
		// Releases the Java reference; nothing is held here.
		public void Dispose() { }

		/// <summary>
		/// Unity reports a Java exception as an AndroidJavaException carrying the Java message;
		/// here each one is a plain Exception, so a catch of AndroidJavaException will not see it.
		/// </summary>
		internal static Exception Java(string message) { return new Exception(message); }
		static AndroidJavaObject Make(string className, params object[] pairs) {
			Dictionary<string, object> values = new Dictionary<string, object>();
			for (int i = 0; i + 1 < pairs.Length; i += 2) values[(string)pairs[i]] = pairs[i + 1];
			return new AndroidJavaObject(className, values);
		}
		internal static AndroidJavaObject Activity() {
			return Make("com.unity3d.player.UnityPlayerActivity", "mUnityPlayer", Make("com.unity3d.player.UnityPlayer"));
		}
		internal static AndroidJavaObject Uri(string s) { return Make("android.net.Uri", "uriString", s); }

		object Invoke(string method, object[] args) {
			object arg = args.Length > 0 ? args[0] : null;
			string pkg = arg as string;
			switch (cls + "." + method) {
				case "com.unity3d.player.UnityPlayerActivity.getPackageManager":
					return Make("android.content.pm.PackageManager");
				case "android.content.pm.PackageManager.getPackageInfo":
					if (!EngineHost.InstalledPackages.Contains(pkg)) throw Java("android.content.pm.PackageManager$NameNotFoundException: " + pkg);
					return Make("android.content.pm.PackageInfo", "packageName", pkg);
				case "android.content.pm.PackageManager.getLaunchIntentForPackage":
					return EngineHost.InstalledPackages.Contains(pkg) ? Make("android.content.Intent", "package", pkg) : null;
				case "com.unity3d.player.UnityPlayerActivity.startActivity":
					AndroidJavaObject intent = arg as AndroidJavaObject;
					if (intent == null) throw Java("java.lang.NullPointerException: startActivity with a null Intent");
					object data, target;
					string opened = intent.fields.TryGetValue("data", out data) && data is AndroidJavaObject ? (string)((AndroidJavaObject)data).fields["uriString"]
						: intent.fields.TryGetValue("package", out target) ? "android-app://" + target : null;
					if (opened == null) throw Java("android.content.ActivityNotFoundException: No Activity found to handle Intent");
					Debug.Log("[Android] startActivity " + opened);
					EngineHost.OpenedUrls.Add(opened);
					return null;
				case "com.unity3d.player.UnityPlayer.getView":
					return Make("android.view.View");
				// The visible frame is the screen less the on-screen keyboard.
				case "android.view.View.getWindowVisibleDisplayFrame":
					AndroidJavaObject r = (AndroidJavaObject)arg;
					r.fields["left"] = 0; r.fields["top"] = 0; r.fields["right"] = Screen.width;
					r.fields["bottom"] = Screen.height - (TouchScreenKeyboard.visible ? (int)TouchScreenKeyboard.area.height : 0);
					return null;
				case "android.graphics.Rect.height":
					return (int)fields["bottom"] - (int)fields["top"];
				case "android.graphics.Rect.width":
					return (int)fields["right"] - (int)fields["left"];
			}
			// Any method not listed above throws here, while Unity calls whatever method the Java
			// class has.
			throw Java("java.lang.NoSuchMethodError: no method with name='" + method + "' in class " + cls);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className, (Dictionary<string, object>)null) { }
		public T GetStatic<T>(string fieldName) {
			if (cls == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)Activity();
			throw Java("java.lang.NoSuchFieldError: no static field '" + fieldName + "' in class " + cls);
		}
		public T CallStatic<T>(string methodName, params object[] args) {
			if (cls == "android.net.Uri" && methodName == "parse") return (T)(object)Uri((string)args[0]);
			throw Java("java.lang.NoSuchMethodError: no static method with name='" + methodName + "' in class " + cls);
		}
	}
}
