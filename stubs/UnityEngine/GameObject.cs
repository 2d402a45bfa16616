// Stand-in for the Unity engine (a host program, not rebuilt): GameObject, Transform and RectTransform - the object
// tree, components, activation with OnEnable/OnDisable, Find by name or path. Nothing is drawn: RectTransform only
// keeps its values (rect = sizeDelta plus the anchors' share of the parent rect, pivot in the middle).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal Transform tr;
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeFlag = true, asset, keep;

		// As in Unity, listing typeof(RectTransform) makes a UI object from the start.
		public GameObject(string name, params Type[] components) : this(name, false, false) {
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect, bool asset) {
			objName = name;
			this.asset = asset;
			tr = rect ? new RectTransform() : new Transform();
			tr.go = this;
			comps.Add(tr);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeFlag; } }
		// activeSelf of this object and all its parents (prefab assets included).
		internal bool ActiveChain { get { for (Transform t = tr; t != null; t = t.parentT) if (!t.go.activeFlag) return false; return true; } }
		public bool activeInHierarchy { get { return !destroyed && ActiveChain && !tr.root.go.asset; } }

		public void SetActive(bool value) {
			if (activeFlag == value) return;
			activeFlag = value;
			EngineHost.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) {
			if (typeof(Transform).IsAssignableFrom(t)) return t == typeof(RectTransform) ? MakeRect() : tr;
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(t, true);
			Cloner.FillSerialized(c);
			Attach(c);
			if (c is Behaviour) EngineHost.Activate((Behaviour)c);
			return c;
		}
		internal void Attach(Component c) {
			c.go = this;
			comps.Add(c);
			if (c is Behaviour) EngineHost.behaviours.Add((Behaviour)c);
		}

		// A UI object's Transform becomes a RectTransform in place, keeping its place in the tree.
		RectTransform MakeRect() {
			if (tr is RectTransform) return (RectTransform)tr;
			Transform old = tr;
			RectTransform rt = new RectTransform();
			rt.go = this; rt.lp = old.lp; rt.lr = old.lr; rt.ls = old.ls; rt.parentT = old.parentT;
			if (old.parentT != null) old.parentT.kids[old.parentT.kids.IndexOf(old)] = rt;
			foreach (Transform k in old.kids) { k.parentT = rt; rt.kids.Add(k); }
			comps[comps.IndexOf(old)] = rt;
			tr = rt;
			old.destroyed = true;
			return rt;
		}

		internal Component GetComponent(Type t) {
			foreach (Component c in comps) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() {
			foreach (Component c in comps) if (c is T && !c.destroyed) return (T)(object)c;
			return default(T);
		}
		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			Collect(this, list, true, false);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() {
			List<T> list = new List<T>();
			Collect(this, list, false, true);
			return list.Count > 0 ? list[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> list = new List<T>();
			Collect(this, list, includeInactive, true);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list, bool includeInactive, bool deep) {
			if (!includeInactive && !go.ActiveChain) return;
			foreach (Component c in go.comps) if (c is T && !c.destroyed) list.Add((T)(object)c);
			if (deep) foreach (Transform k in go.tr.kids) Collect(k.go, list, includeInactive, true);
		}

		// Calls the named method on every MonoBehaviour of this object (disabled ones too, not on inactive objects).
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, true, options); }
		internal void SendMessage(string methodName, object value, bool hasValue, SendMessageOptions options) {
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= EngineHost.Send(c, methodName, value, hasValue);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// An active object by name, or by path "a/b" (a leading '/' means a root object).
		public static GameObject Find(string name) {
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				Transform t = go.tr;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.go.objName == parts[i]) { t = t.parentT; i--; }
				if (i < 0 && (!name.StartsWith("/") || t == null)) return go;
			}
			return null;
		}
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> kids = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		/// <summary>
		/// lossyScale multiplies the local scales component by component up the tree and ignores
		/// rotation, so under a rotated parent with uneven scale it (and the position and scale
		/// worked out from it) differs from Unity, which folds the rotation in.
		/// </summary>
		internal Vector3 lossyScale { get { return parentT == null ? ls : Mul(parentT.lossyScale, ls); } }
		public Vector3 position {
			get { return parentT == null ? lp : parentT.position + Rotate(parentT.rotation, Mul(parentT.lossyScale, lp)); }
			set { lp = parentT == null ? value : Div(Rotate(Inverse(parentT.rotation), value - parentT.position), parentT.lossyScale); }
		}
		public Quaternion rotation {
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Inverse(parentT.rotation) * value; }
		}
		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if ((object)p == parentT) return;
			for (Transform t = p; t != null; t = t.parentT) if (t == this) { Debug.LogError("A transform can not be its own parent."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			RectTransform rt = this as RectTransform;
			Vector2 ap = rt != null ? rt.anchoredPosition : Vector2.zero;
			bool wasActive = go.activeInHierarchy;
			Transform old = parentT;
			if (old != null) old.kids.Remove(this);
			parentT = p;
			if (p != null) p.kids.Add(this);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				ls = p == null ? ws : Div(ws, p.lossyScale);
			} else if (rt != null) rt.anchoredPosition = ap;
			if (wasActive != go.activeInHierarchy) EngineHost.Refresh(go);
			EngineHost.ChildrenChanged(old);
			EngineHost.ChildrenChanged(p);
		}

		public int childCount { get { return kids.Count; } }
		/// <summary>
		/// An index outside 0 to childCount - 1 throws the List's ArgumentOutOfRangeException here,
		/// while Unity throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return kids[index]; }
		public int GetSiblingIndex() {
			if (parentT != null) return parentT.kids.IndexOf(this);
			int i = 0;
			foreach (GameObject o in EngineHost.objects) { if (o == go) return i; if (o.tr.parentT == null) i++; }
			return 0;
		}
		public void SetAsLastSibling() {
			if (parentT != null) { parentT.kids.Remove(this); parentT.kids.Add(this); return; }
			EngineHost.objects.Remove(go);
			EngineHost.objects.Add(go);
		}

		// A child by name, or a descendant by path "a/b"; inactive ones too.
		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform k in t.kids) if (k.go.objName == part) { next = k; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		// Like Unity's, walks the children by index, so changes made during the walk show.
		public IEnumerator GetEnumerator() { for (int i = 0; i < kids.Count; i++) yield return kids[i]; }

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Vector3 Rotate(Quaternion q, Vector3 v) {
			float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
			return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
		}
	}

	public sealed class RectTransform : Transform {
		/// <summary>
		/// sizeDelta starts at zero here, while Unity gives a newly made RectTransform a size of
		/// 100 by 100; the anchors start in the middle, as in Unity.
		/// </summary>
		internal Vector2 aMin = new Vector2(.5f, .5f), aMax = new Vector2(.5f, .5f), sd;

		internal RectTransform() { }

		public Vector2 sizeDelta { get { return sd; } set { sd = value; } }
		// Setting the anchors keeps anchoredPosition, as in Unity.
		public Vector2 anchorMin { get { return aMin; } set { Vector2 ap = anchoredPosition; aMin = value; anchoredPosition = ap; } }
		public Vector2 anchorMax { get { return aMax; } set { Vector2 ap = anchoredPosition; aMax = value; anchoredPosition = ap; } }
		// The local position measured from the anchors' point in the parent rect.
		public Vector2 anchoredPosition {
			get { Vector2 r = AnchorPoint(); return new Vector2(lp.x - r.x, lp.y - r.y); }
			set { Vector2 r = AnchorPoint(); lp = new Vector3(value.x + r.x, value.y + r.y, lp.z); }
		}
		public Rect rect { get { Vector2 s = Size(); return new Rect(-s.x / 2, -s.y / 2, s.x, s.y); } }

		Vector2 Size() {
			RectTransform p = parentT as RectTransform;
			if (p == null) return sd;
			Vector2 ps = p.Size();
			return new Vector2(sd.x + (aMax.x - aMin.x) * ps.x, sd.y + (aMax.y - aMin.y) * ps.y);
		}
		Vector2 AnchorPoint() {
			RectTransform p = parentT as RectTransform;
			if (p == null) return Vector2.zero;
			Vector2 ps = p.Size();
			return new Vector2(ps.x * ((aMin.x + aMax.x) / 2 - .5f), ps.y * ((aMin.y + aMax.y) / 2 - .5f));
		}
	}
}
