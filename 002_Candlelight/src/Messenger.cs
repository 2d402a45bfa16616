// Named events with no or one argument. Listeners are the Callback delegates of FTweener.cs; MessengerHelper.cs calls
// Cleanup when a level loads.
using System;
using System.Collections.Generic;

public static class Messenger {

	public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Callback handler) {
		Add(eventType, handler);
	}

	public static void AddListener<T>(string eventType, Callback<T> handler) {
		Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler) {
		Remove(eventType, handler);
	}

	public static void RemoveListener<T>(string eventType, Callback<T> handler) {
		Remove(eventType, handler);
	}

	// An event nobody listens to is dropped; listeners of another signature are an error.
	public static void Broadcast(string eventType) {
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			Callback callback = d as Callback;
			if (callback == null)
				throw new InvalidOperationException("Messenger: " + eventType + " has listeners of type " + d.GetType().Name);
			callback();
		}
	}

	public static void Broadcast<T>(string eventType, T arg1) {
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			Callback<T> callback = d as Callback<T>;
			if (callback == null)
				throw new InvalidOperationException("Messenger: " + eventType + " has listeners of type " + d.GetType().Name);
			callback(arg1);
		}
	}

	public static void Cleanup() {
		eventTable.Clear();
	}

	static void Add(string eventType, Delegate handler) {
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		if (d != null && d.GetType() != handler.GetType())
			throw new InvalidOperationException("Messenger: " + eventType + " has listeners of type " + d.GetType().Name + ", not " + handler.GetType().Name);
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	// Removing a listener that is not there does nothing; an event left without listeners leaves the table.
	static void Remove(string eventType, Delegate handler) {
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
			return;
		d = Delegate.Remove(d, handler);
		if (d == null)
			eventTable.Remove(eventType);
		else
			eventTable[eventType] = d;
	}
}
