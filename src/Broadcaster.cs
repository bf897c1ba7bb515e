using System;
using System.Collections.Generic;

/**
 * Provides a simple wrapper around the broadcast system, in which messages take the form of 
 * string eventNames. Useful for simple or small projects, or for projects where there are 
 * global events that can come from multiple places.
 */	
public static class Broadcaster
{	
	/// <summary>
	/// Shares BroadcasterInner's table, so Broadcaster and every Broadcaster&lt;T&gt; register in
	/// one dictionary.
	/// </summary>
	private static Dictionary<string, Delegate> eventTable = BroadcasterInner.eventTable;
	
	
	/**
	 * Allows connected objects to listen for a particular event
	 */	
	public static void EnableListener(string eventName, Call handlingMethod)
	{
		BroadcasterInner.OnListenerEnable(eventName, handlingMethod);
		// The indexer read needs eventName to be in the table when this line runs. Combine
		// appends, so a handler added twice runs twice per event.
		eventTable[eventName] = (Call)Delegate.Combine(eventTable[eventName], handlingMethod);
	}
	
	
	/**
	 * Allows connected objects to stop listening for a particular event
	 */	
	public static void DisableListener(string eventName, Call handlingMethod)
	{
		BroadcasterInner.OnListenerDisable(eventName, handlingMethod);
		// Delegate.Remove drops the last matching copy and gives null once none remain.
		eventTable[eventName] = (Call)Delegate.Remove(eventTable[eventName], handlingMethod);
		BroadcasterInner.OnListenerDisabled(eventName);
	}
	
	
	/**
	 * Broadcasts the named event to all connected objects, that are able to listen for it.
	 */	
	public static void SendEvent(string eventName)
	{
		SendEvent(eventName, BroadcasterInner.receiverMode);
	}
	
	
	/**
	 * Broadcasts the named event to all connected objects, using the given message type
	 */	
	public static void SendEvent(string eventName, TypeOfMessage messageType)
	{
		BroadcasterInner.OnBroadcastMessage(eventName, messageType);
		
		Delegate listeners;
		// An event with no table entry is dropped without error.
		if (eventTable.TryGetValue(eventName, out listeners))
		{
			// A null entry, or one registered with a different signature, makes the cast null and
			// takes the throw path.
			Call callBack = listeners as Call;
			if (callBack != null)
			{
				callBack();
			}
			else
			{
				throw BroadcasterInner.GenerateMessageException(eventName);
			}
		}
	}
}


/**
 * Provides a simple wrapper around the broadcast system, in which messages take the form of 
 * string eventNames. Useful for simple or small projects, or for projects where there are 
 * global events that can come from multiple places.
 * This version allows you to pass a single variable along with the event, and the receiver 
 * must have the same variable type.
 */
public static class Broadcaster<T> 
{	
	/// <summary>
	/// Same dictionary as the non-generic version. An event registered as Call&lt;int&gt; and sent
	/// through Broadcaster&lt;string&gt; throws.
	/// </summary>
	private static Dictionary<string, Delegate> eventTable = BroadcasterInner.eventTable;
	
	
	/**
	 * Allows connected objects to listen for a particular event
	 */	
	public static void EnableListener(string eventName, Call<T> handlingMethod)
	{
		BroadcasterInner.OnListenerEnable(eventName, handlingMethod);
		// Combine throws if the existing entry has another delegate type, so each event name
		// carries one signature.
		eventTable[eventName] = (Call<T>)Delegate.Combine(eventTable[eventName], handlingMethod);
	}
	
	
	/**
	 * Allows connected objects to stop listening for a particular event
	 */	
	public static void DisableListener(string eventName, Call<T> handlingMethod)
	{
		BroadcasterInner.OnListenerDisable(eventName, handlingMethod);
		eventTable[eventName] = (Call<T>)Delegate.Remove(eventTable[eventName], handlingMethod);
		BroadcasterInner.OnListenerDisabled(eventName);
	}
	
	
	/**
	 * Broadcasts the named event to all connected objects, that are able to listen for it.
	 */	
	public static void SendEvent(string eventName, T value)
	{
		SendEvent(eventName, value, BroadcasterInner.receiverMode);
	}
	
	
	/**
	 * Broadcasts the named event to all connected objects, using the given message type
	 */	
	public static void SendEvent(string eventName, T value, TypeOfMessage messageType)
	{
		BroadcasterInner.OnBroadcastMessage(eventName, messageType);
		
		Delegate listeners;
		if (eventTable.TryGetValue(eventName, out listeners))
		{
			Call<T> callBack = listeners as Call<T>;
			if (callBack != null)
			{
				callBack(value);
			}
			else
			{
				throw BroadcasterInner.GenerateMessageException(eventName);
			}
		}
	}
}
