// Stand-in for the Unity engine (a host program, not rebuilt): UnityEngine.Events - runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Listeners are added at run time, never copied with the object that holds the event.
	[Serializable]
	public abstract class UnityEventBase {
		[NonSerialized] List<Delegate> calls;
		protected void Add(Delegate d) { if (calls == null) calls = new List<Delegate>(); calls.Add(d); }
		protected void Remove(Delegate d) { if (calls != null) calls.Remove(d); }
		public void RemoveAllListeners() { calls = null; }
		// A copy, so a listener may add or remove listeners while the event runs.
		protected Delegate[] Calls() { return calls == null ? new Delegate[0] : calls.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (Delegate d in Calls()) ((UnityAction)d)(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
	}
}
