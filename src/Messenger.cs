/*
 * Routes global messages by name to the methods that listen for them. MessengerInternal keeps one
 * static table shared by Messenger and its one-, two- and three-argument forms, holding for each
 * name a single delegate built by combining its listeners. The front ends add and remove listeners
 * through that table. On a broadcast they fetch the name's delegate as their own callback type and
 * invoke it with their arguments. A name bound to one signature refuses listeners and broadcasts
 * of another, and a name whose last listener goes leaves the table.
 */
using System;
using System.Collections.Generic;

/**
 * The table behind every Messenger: one listener delegate per message name, and every listener
 * under one name has the same signature.
 */
static internal class MessengerInternal
{
	static public Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	/// <summary>
	/// Only the one-argument Broadcast overload without a mode uses this default.
	/// </summary>
	public const MessengerMode DEFAULT_MODE = MessengerMode.REQUIRE_LISTENER;

	static public void AddListener(string eventType, Delegate listenerBeingAdded)
	{
		Delegate d;
		// When the name is absent d stays null, and Delegate.Combine(null, handler) returns the
		// handler alone, so the first listener creates the entry.
		eventTable.TryGetValue(eventType, out d);
		if (d != null && d.GetType() != listenerBeingAdded.GetType())
		{
			throw new InvalidOperationException(string.Format("Message {0} already has listeners of type {1}; a listener of type {2} cannot join them.", eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
		}
		// Combine appends to the invocation list, so the same handler added twice is called twice
		// per broadcast.
		eventTable[eventType] = Delegate.Combine(d, listenerBeingAdded);
	}

	static public void RemoveListener(string eventType, Delegate listenerBeingRemoved)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
		{
			throw new InvalidOperationException(string.Format("Message {0} has no listeners, so none can be removed.", eventType));
		}
		if (d.GetType() != listenerBeingRemoved.GetType())
		{
			throw new InvalidOperationException(string.Format("Message {0} has listeners of type {1}; a listener of type {2} is not among them.", eventType, d.GetType().Name, listenerBeingRemoved.GetType().Name));
		}
		// Delegate.Remove takes out the last occurrence of the handler and returns the list
		// unchanged when it is not there.
		d = Delegate.Remove(d, listenerBeingRemoved);
		// Dropping an emptied name sends a later broadcast of it down the no-listener path instead
		// of the wrong-arguments one.
		if (d == null)
			eventTable.Remove(eventType);
		else
			eventTable[eventType] = d;
	}

	/**
	 * The listeners of a message, or null when there are none and the mode does not require one.
	 */
	static public T GetListeners<T>(string eventType, MessengerMode mode) where T : Delegate
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
		{
			if (mode == MessengerMode.REQUIRE_LISTENER)
				throw new InvalidOperationException(string.Format("Message {0} was sent and nobody listens for it.", eventType));
			return null;
		}
		// The cast fails when the sender's arity differs, for example Messenger<float>.Broadcast
		// on a name whose listeners are plain Callback.
		T callback = d as T;
		if (callback == null)
		{
			throw new InvalidOperationException(string.Format("Message {0} was sent with arguments that its listeners do not take.", eventType));
		}
		return callback;
	}
}

/**
 * Global messages by name, with no argument.
 */
static public class Messenger
{
	static public void AddListener(string eventType, Callback handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	static public void RemoveListener(string eventType, Callback handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	static public void Broadcast(string eventType, MessengerMode mode)
	{
		Callback callback = MessengerInternal.GetListeners<Callback>(eventType, mode);
		// Null here only when nobody listens and the mode allows it.
		if (callback != null)
			callback();
	}
}

/**
 * Global messages by name, with one argument.
 */
static public class Messenger<T>
{
	static public void AddListener(string eventType, Callback<T> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	static public void RemoveListener(string eventType, Callback<T> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	static public void Broadcast(string eventType, T arg1)
	{
		// Without a mode, nobody listening throws.
		Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
	}

	static public void Broadcast(string eventType, T arg1, MessengerMode mode)
	{
		Callback<T> callback = MessengerInternal.GetListeners<Callback<T>>(eventType, mode);
		if (callback != null)
			callback(arg1);
	}
}

/**
 * Global messages by name, with two arguments.
 */
static public class Messenger<T, U>
{
	static public void AddListener(string eventType, Callback<T, U> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	static public void RemoveListener(string eventType, Callback<T, U> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	static public void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
	{
		Callback<T, U> callback = MessengerInternal.GetListeners<Callback<T, U>>(eventType, mode);
		if (callback != null)
			callback(arg1, arg2);
	}
}

/**
 * Global messages by name, with three arguments.
 */
static public class Messenger<T, U, V>
{
	static public void AddListener(string eventType, Callback<T, U, V> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	static public void RemoveListener(string eventType, Callback<T, U, V> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	static public void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
	{
		Callback<T, U, V> callback = MessengerInternal.GetListeners<Callback<T, U, V>>(eventType, mode);
		if (callback != null)
			callback(arg1, arg2, arg3);
	}
}
