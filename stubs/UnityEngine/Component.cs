// Stand-in for the Unity engine (a host program, not rebuilt): Component and Behaviour - access to the object, its
// transform and its components, SendMessage, enabled (OnEnable/OnDisable when the object is active).
namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		internal override Object NameHolder() { return (object)go != null ? go : (Object)this; }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, false, options); }
	}

	public class Behaviour : Component {
		internal bool en = true, awoken, live, started;

		public bool enabled {
			get { return en; }
			set { if (en == value) return; en = value; EngineHost.EnabledChanged(this); }
		}
		// True between OnEnable and OnDisable.
		public bool isActiveAndEnabled { get { return live; } }
	}
}
