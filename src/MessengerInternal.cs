using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

/// <summary>
/// REQUIRE_LISTENER makes a broadcast to an event that has no listener an error.
/// </summary>
public enum MessengerMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

/// <summary>
/// The table and the checks that every Messenger class shares.
/// </summary>
static internal class MessengerInternal {
	static public Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	static public readonly MessengerMode DEFAULT_MODE = MessengerMode.REQUIRE_LISTENER;

	/// <summary>
	/// Makes the entry for a new event, so the add that follows can read it.
	/// </summary>
	static public void OnListenerAdding(string eventType, Delegate listenerBeingAdded) {
		if (!eventTable.ContainsKey(eventType)) {
			eventTable.Add(eventType, null);
		}
	}

	/// <summary>
	/// Removing from an event that never had a listener reads an empty entry instead of throwing.
	/// </summary>
	static public void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved) {
		OnListenerAdding(eventType, listenerBeingRemoved);
	}

	/// <summary>
	/// Drops the entry of an event whose last listener has left.
	/// </summary>
	static public void OnListenerRemoved(string eventType) {
		if (eventTable[eventType] == null) {
			eventTable.Remove(eventType);
		}
	}

	static public void OnBroadcasting(string eventType, MessengerMode mode) {
		if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType)) {
			throw new BroadcastException(string.Format("Broadcasting message {0} but no listener found.", eventType));
		}
	}

	static public BroadcastException CreateBroadcastSignatureException(string eventType) {
		return new BroadcastException(string.Format("Broadcasting message {0} but listeners have a different signature than the broadcaster.", eventType));
	}

	public class BroadcastException : Exception {
		public BroadcastException(string msg) : base(msg) {}
	}
}
