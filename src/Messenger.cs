using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Provides a way for systems to communicate with each other.
/// </summary>
public static class Messenger {
	/// <summary>
	/// All Messenger classes share this one table, so an event name holds a single delegate type
	/// whatever the arity. Adding reads the entry through the indexer, which throws
	/// KeyNotFoundException for an absent key. The cast throws InvalidCastException if the stored
	/// delegate has another signature. A null entry combines to just the new handler. Adding the
	/// same handler twice makes it run twice, and removing takes off one occurrence. Removing the
	/// last handler drops the key.
	/// </summary>
	static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;
	
	/// <summary>
	/// Adds a listener for the desired event.
	/// </summary>
	/// <param name="eventType">The event to listen to.</param>
	/// <param name="handler">The method to call when the event occurs.</param>
	public static void AddListener(string eventType, Callback handler) {
		// Log the event where applicable
		MessengerInternal.OnListenerAdding(eventType, handler);
		
		// Add an entry for this event type if it doesn't already exist
		eventTable[eventType] = (Callback)eventTable[eventType] + handler;
	}
	
	/// <summary>
	/// Removes a listener.
	/// </summary>
	/// <param name="eventType">The event to remove the listener from.</param>
	/// <param name="handler">The method used to handle the event.</param>
	public static void RemoveListener(string eventType, Callback handler) {
		// Log the event where applicable
		MessengerInternal.OnListenerRemoving(eventType, handler);
		
		// Prevent Exceptions when removing non-existent events
		eventTable[eventType] = (Callback)eventTable[eventType] - handler;
		
		// Log the event where applicable
		MessengerInternal.OnListenerRemoved(eventType);
    }
	
	/// <summary>
	/// Broadcasts the specified event using the default mode.
	/// </summary>
	/// <param name="eventType">The event to broadcast.</param>
	public static void Broadcast(string eventType) {
		// Equivalent to the two-argument overload with DEFAULT_MODE.
		Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
	}
	
	/// <summary>
	/// Broadcasts the specified event.
	/// </summary>
	/// <param name="eventType">The event to broadcast.</param>
	/// <param name="mode">The broadcast method.</param>
	public static void Broadcast(string eventType, MessengerMode mode) {
		// Log the event where applicable.
		MessengerInternal.OnBroadcasting(eventType, mode);
		
		// Retrieve the listeners for this event type
		Delegate d;
		// The mode has been used by OnBroadcasting and nothing from here on reads it. A name with
		// no entry returns silently rather than throwing.
		if (eventTable.TryGetValue(eventType, out d)) {
			Callback callback = d as Callback;
			
			// If the stored delegate matches the expected type, then call the handlers
			if (callback != null) {
				// Handlers run in the order they were added; an exception from one stops the rest
				// from running.
				callback();
			} else {
				// Reached when the name was registered with a different number or type of
				// parameters.
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
    }
}

/// <summary>
/// Provides a way for systems to communicate with each other.
/// </summary>
public static class Messenger<T> {
	/// <summary>
	/// Same shared table as the other Messenger classes, so a name added here with
	/// Callback&lt;T&gt; throws if broadcast through another arity.
	/// </summary>
	static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;
	
	/// <summary>
	/// Adds a listener for the desired event.
	/// </summary>
	/// <param name="eventType">The event to listen to.</param>
	/// <param name="handler">The method to call when the event occurs.</param>
	public static void AddListener(string eventType, Callback<T> handler) {
		// Log the event where applicable.
		MessengerInternal.OnListenerAdding(eventType, handler);
		
		// Add an entry for this event type if it doesn't already exist.
		eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
	}
	
	/// <summary>
	/// Removes a listener from the desired event.
	/// </summary>
	/// <param name="eventType">The event to remove the listener from.</param>
	/// <param name="handler">The method used to handle the event.</param>
	public static void RemoveListener(string eventType, Callback<T> handler) {
		// Log the event where applicable.
		MessengerInternal.OnListenerRemoving(eventType, handler);
		
		// Prevent Exceptions when removing non-existent events.
		eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
		
		// Log the event where applicable.
		MessengerInternal.OnListenerRemoved(eventType);
	}
	
	/// <summary>
	/// Broadcasts the specified event using the default mode.
	/// </summary>
	/// <param name="eventType">The event to broadcast.</param>
	/// <param name="arg1">An argument passed to the handlers.</param>
	public static void Broadcast(string eventType, T arg1) {
		// Equivalent to the three-argument overload with DEFAULT_MODE.
		Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
	}
	
	/// <summary>
	/// Broadcasts the specified event.
	/// </summary>
	/// <param name="eventType">The event to broadcast.</param>
	/// <param name="arg1">An argument passed to the handlers.</param>
	/// <param name="mode">The broadcast method.</param>
	public static void Broadcast(string eventType, T arg1, MessengerMode mode) {
		// Log the event where applicable.
		MessengerInternal.OnBroadcasting(eventType, mode);
		
		// Retrieve the listeners for this event type
		Delegate d;
		// A name with no entry returns silently.
		if (eventTable.TryGetValue(eventType, out d)) {
			// Matches only entries added with this same T.
			Callback<T> callback = d as Callback<T>;
			
			// If the stored delegate matches the expected type, then call the handlers.
			if (callback != null) {
				// Every handler receives the same arg1, in the order added.
				callback(arg1);
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
	}
}

/// <summary>
/// Provides a way for systems to communicate with each other.
/// </summary>
public static class Messenger<T, U> {
	/// <summary>
	/// Shared table; an event name must keep the same T and U across all add, remove and broadcast
	/// calls.
	/// </summary>
	static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;
	
	/// <summary>
	/// Adds a listener for the desired event.
	/// </summary>
	/// <param name="eventType">The event to listen to.</param>
	/// <param name="handler">The method to call when the event occurs.</param>
	public static void AddListener(string eventType, Callback<T, U> handler) {
		// Log the event where applicable.
		MessengerInternal.OnListenerAdding(eventType, handler);
		
		// Add an entry for this event type if it doesn't already exist.
		eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
	}
	
	/// <summary>
	/// Removes a listener from the desired event.
	/// </summary>
	/// <param name="eventType">The event to remove the listener from.</param>
	/// <param name="handler">The method used to handle the event.</param>
	public static void RemoveListener(string eventType, Callback<T, U> handler) {
		// Log the event where applicable.
		MessengerInternal.OnListenerRemoving(eventType, handler);
		
		// Prevent Exceptions when removing non-existent events.
		eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
		
		// Log the event where applicable.
		MessengerInternal.OnListenerRemoved(eventType);
	}
	
	/// <summary>
	/// Broadcasts the specified event using the default mode.
	/// </summary>
	/// <param name="eventType">The event to broadcast.</param>
	/// <param name="arg1">The first argument passed to the handlers.</param>
	/// <param name="arg2">The second argument passed to the handlers.</param>
	public static void Broadcast(string eventType, T arg1, U arg2) {
		// Equivalent to the overload taking DEFAULT_MODE.
		Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
	}
	
	/// <summary>
	/// Broadcasts the specified event.
	/// </summary>
	/// <param name="eventType">The event to broadcast.</param>
	/// <param name="arg1">The first argument passed to the handlers.</param>
	/// <param name="arg2">The second argument passed to the handlers.</param>
	/// <param name="mode">The broadcast method.</param>
	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode) {
		// Log the event where applicable.
		MessengerInternal.OnBroadcasting(eventType, mode);
		
		// Retrieve the listeners for this event type
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			// An entry with different parameter types falls through to the throw.
			Callback<T, U> callback = d as Callback<T, U>;
			
			// If the stored delegate matches the expected type, then call the handlers.
			if (callback != null) {
				callback(arg1, arg2);
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
	}
}

/// <summary>
/// Provides a way for systems to communicate with each other.
/// </summary>
public static class Messenger<T, U, V> {
	/// <summary>
	/// Shared table; an event name must keep the same T, U and V across all calls.
	/// </summary>
	static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;
	
	/// <summary>
	/// Adds a listener for the desired event.
	/// </summary>
	/// <param name="eventType">The event to listen to.</param>
	/// <param name="handler">The method to call when the event occurs.</param>
	public static void AddListener(string eventType, Callback<T, U, V> handler) {
		// Log the event where applicable.
		MessengerInternal.OnListenerAdding(eventType, handler);
		
		// Add an entry for this event type if it doesn't already exist.
		eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
	}
	
	/// <summary>
	/// Removes a listener from the desired event.
	/// </summary>
	/// <param name="eventType">The event to remove the listener from.</param>
	/// <param name="handler">The method used to handle the event.</param>
	public static void RemoveListener(string eventType, Callback<T, U, V> handler) {
		// Log the event where applicable.
		MessengerInternal.OnListenerRemoving(eventType, handler);
		
		// Prevent Exceptions when removing non-existent events.
		eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
		
		// Log the event where applicable.
		MessengerInternal.OnListenerRemoved(eventType);
	}
	
	/// <summary>
	/// Broadcasts the specified event using the default mode.
	/// </summary>
	/// <param name="eventType">The event to broadcast.</param>
	/// <param name="arg1">The first argument passed to the handlers.</param>
	/// <param name="arg2">The second argument passed to the handlers.</param>
	/// <param name="arg3">The third argument passed to the handlers.</param>
	public static void Broadcast(string eventType, T arg1, U arg2, V arg3) {
		// Equivalent to the overload taking DEFAULT_MODE.
		Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
	}
	
	/// <summary>
	/// Broadcasts the specified event.
	/// </summary>
	/// <param name="eventType">The event to broadcast.</param>
	/// <param name="arg1">The first argument passed to the handlers.</param>
	/// <param name="arg2">The second argument passed to the handlers.</param>
	/// <param name="arg3">The third argument passed to the handlers.</param>
	/// <param name="mode">The broadcast method.</param>
	public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) {
		// Log the event where applicable.
		MessengerInternal.OnBroadcasting(eventType, mode);
		
		// Retrieve the listeners for this event type
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			// An entry with different parameter types falls through to the throw.
			Callback<T, U, V> callback = d as Callback<T, U, V>;
			
			// If the stored delegate matches the expected type, then call the handlers.
			if (callback != null) {
				callback(arg1, arg2, arg3);
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
    }
}
