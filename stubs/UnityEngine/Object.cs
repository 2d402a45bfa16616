// Stand-in for the Unity engine (a host program, not rebuilt): UnityEngine.Object - names, Destroy at the end of the
// frame, Unity's destroyed-equals-null rule, Instantiate (a copy of the serialized fields with references inside
// the copied tree pointing at the copies), FindObject(s)OfType; ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		internal string objName = "";
		internal bool destroyed;

		internal virtual Object NameHolder() { return this; }
		public string name { get { return NameHolder().objName; } set { NameHolder().objName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y) {
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj); }
		public static void DestroyObject(Object obj) { EngineHost.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

		// Keeps the whole root object (and so this one) through SceneManager.LoadScene.
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).go : null);
			if (go != null) go.tr.root.go.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

		public static T FindObjectOfType<T>() where T : Object {
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		// Only objects active in the scene, as in Unity.
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in EngineHost.objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				if (go is T) found.Add(go as T);
				foreach (Component c in go.comps) if (c is T && !c.destroyed) found.Add(c as T);
			}
			return found.ToArray();
		}
	}

	public class ScriptableObject : Object { }

	// Unity's Instantiate: fields that Unity serializes (public or [SerializeField], not [NonSerialized], of a
	// serializable type) are copied; others keep what the constructor gives them.
	static class Cloner {
		internal static Object Clone(Object original, Transform parent) {
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (src == null) {
				Object copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			List<Component> pairs = new List<Component>();
			GameObject root = CopyTree(src, map, pairs);
			foreach (Component c in pairs) CopyFields(c, map[c], map);
			root.objName = src.objName + "(Clone)";
			if (parent == null) {
				root.tr.lp = src.tr.position;
				root.tr.lr = src.tr.rotation;
			} else {
				root.tr.parentT = parent;
				parent.kids.Add(root.tr);
				EngineHost.ChildrenChanged(parent);
			}
			EngineHost.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject s, Dictionary<object, object> map, List<Component> pairs) {
			GameObject g = new GameObject(s.objName, s.tr is RectTransform, false);
			g.activeFlag = s.activeFlag;
			Transform st = s.tr, gt = g.tr;
			gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
			if (st is RectTransform) {
				RectTransform sr = (RectTransform)st, gr = (RectTransform)gt;
				gr.aMin = sr.aMin; gr.aMax = sr.aMax; gr.sd = sr.sd;
			}
			map[s] = g;
			map[st] = gt;
			foreach (Component c in s.comps) {
				if (c is Transform || c.destroyed) continue;
				Component d = (Component)New(c.GetType());
				if (c is Behaviour) ((Behaviour)d).en = ((Behaviour)c).en;
				g.Attach(d);
				map[c] = d;
				pairs.Add(c);
			}
			foreach (Transform k in st.kids) {
				GameObject kg = CopyTree(k.go, map, pairs);
				kg.tr.parentT = gt;
				gt.kids.Add(kg.tr);
			}
			return g;
		}

		static object New(Type t) {
			try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map));
				}
		}

		// As Unity's loading of a component: serialized fields never stay null (strings "", lists and arrays empty, serializable classes new).
		internal static void FillSerialized(object o, int depth = 0) {
			if (depth > 7) return;
			for (Type t = o.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || !Serializable(ft)) continue;
					object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : New(ft);
					f.SetValue(o, v);
					if (!ft.IsArray && !(v is string) && !(v is IList)) FillSerialized(v, depth + 1);
				}
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			// A list of lists or of arrays passes here, and so does an array of lists, though
			// Unity serializes neither nested lists nor nested arrays.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(object).Assembly || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
			// Any struct outside the core library counts as serializable here, whether or not it
			// is marked [Serializable]; Unity serializes only its own built-in structs and structs
			// that carry that attribute.
			return t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object Copy(object v, Dictionary<object, object> map) {
			if (v == null) return null;
			object done;
			if (v is Object) return map.TryGetValue(v, out done) ? done : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			// A plain object reached twice within one clone is copied once, so the copies share
			// it; Unity serializes such classes inline, so each field gets its own copy.
			if (map.TryGetValue(v, out done)) return done;
			if (v is Array) {
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList) {
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in (IList)v) n.Add(Copy(e, map));
				return n;
			}
			object c = New(t);
			map[v] = c;
			CopyFields(v, c, map);
			return c;
		}
	}
}
