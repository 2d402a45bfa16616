// Stand-in for the Unity engine (a host program, not rebuilt): MonoBehaviour (coroutines, Invoke) and the yield
// instructions. EngineHost runs them from its frame loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, routine, null); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.StopCoroutines(this, null, routine); }
		// Unity stops by name only coroutines started by name, and nothing here starts one by name.
		public void StopCoroutine(string methodName) { }

		public void Invoke(string methodName, float time) { EngineHost.Invoke(this, methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.Invoke(this, methodName, time, repeatRate); }
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int lastFrame;
		internal bool done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float s) { seconds = s; }
	}
	public sealed class WaitForEndOfFrame { }
	public sealed class WaitForFixedUpdate { }

	// Waits while keepWaiting is true (checked once a frame).
	public abstract class CustomYieldInstruction {
		public abstract bool keepWaiting { get; }
	}

	public class AsyncOperation {
		public bool isDone { get; internal set; }
	}
}
