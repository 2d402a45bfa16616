using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds objects as a scene file would hold them: call inside EngineHost.Build so that Awake runs after the fields are set.
/// Each empty field of a component or UI type gets an object of its own, as the scene's author would have dragged in:
/// a child holding that component, the scene's existing one for a project singleton, or a prefab for "...Prefab"/"...Template" fields.
/// </summary>
public static class SceneKit {
	/// <summary>A new object with the component T under parent, its empty fields filled.</summary>
	public static T Make<T>(string name, Transform parent = null) where T : Component {
		return (T)Make(typeof(T), name, parent, 3);
	}

	/// <summary>A prefab (outside the scene, to Instantiate) holding T, its empty fields filled.</summary>
	public static T Prefab<T>(string name) where T : Component {
		return (T)MakePrefab(typeof(T), name, 3);
	}

	/// <summary>A ScriptableObject asset whose component fields are prefabs.</summary>
	public static T Asset<T>() where T : ScriptableObject, new() {
		return (T)Asset(typeof(T));
	}

	static ScriptableObject Asset(Type t) {
		ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(t);
		foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(asset) == null)
				f.SetValue(asset, MakePrefab(f.FieldType, f.Name, 3));
		return asset;
	}

	static Component Make(Type t, string name, Transform parent, int depth) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		Component c = t == typeof(RectTransform) || t == typeof(Transform) ? go.transform : go.AddComponent(t);
		Wire(c, depth);
		return c;
	}

	static Component MakePrefab(Type t, string name, int depth) {
		GameObject root = EngineHost.Prefab(name);
		root.AddComponent(typeof(RectTransform));
		Component c = root.AddComponent(t);
		Wire(c, depth);
		return c;
	}

	/// <summary>Fills the empty GameObject, Transform and component fields of c (public or [SerializeField]).</summary>
	public static void Wire(Component c, int depth = 3) {
		if (depth <= 0) return;
		for (Type t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) as UnityEngine.Object != null) continue;
				Type ft = f.FieldType;
				object v = null;
				bool prefab = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || f.Name.IndexOf("template", StringComparison.OrdinalIgnoreCase) >= 0;
				if (typeof(ScriptableObject).IsAssignableFrom(ft))
					v = Asset(ft);
				else if (ft == typeof(GameObject))
					v = prefab ? MakePrefab(typeof(RectTransform), f.Name, depth - 1).gameObject : Make(typeof(RectTransform), f.Name, c.transform, 0).gameObject;
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) {
					bool project = ft.Assembly != typeof(Component).Assembly;
					if (prefab) v = MakePrefab(ft, f.Name, depth - 1);
					else if (project && Singleton(ft) && Existing(ft) != null) v = Existing(ft);
					else v = Make(ft, f.Name, c.transform, project ? depth - 1 : 0);
				}
				if (v != null) f.SetValue(c, v);
			}
	}

	// A singleton holds a static field or property of its own type (instance, _instance ...).
	static bool Singleton(Type t) {
		const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		return Array.Exists(t.GetFields(all), f => f.FieldType == t) || Array.Exists(t.GetProperties(all), p => p.PropertyType == t);
	}

	static UnityEngine.Object Existing(Type t) {
		MethodInfo find = typeof(UnityEngine.Object).GetMethod("FindObjectOfType", Type.EmptyTypes).MakeGenericMethod(t);
		return (UnityEngine.Object)find.Invoke(null, null);
	}
}
