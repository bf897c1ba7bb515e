using System;
using System.Collections.Generic;

/**
 * The table and checks shared by Broadcaster and every Broadcaster<T>: one delegate per event name,
 * of one signature.
 */
public static class BroadcasterInner
{
	public static TypeOfMessage receiverMode = TypeOfMessage.requireReceiver;
	public static Dictionary<string, Delegate> tableName = new Dictionary<string, Delegate>();

	/**
	 * Makes sure the event has an entry, and that a listener being added fits the ones there.
	 */
	public static void OnListenerEnable(string eventName, Delegate listenerBeingAdded)
	{
		if (!tableName.ContainsKey(eventName))
		{
			tableName.Add(eventName, null);
		}
		Delegate d = tableName[eventName];
		if (d != null && d.GetType() != listenerBeingAdded.GetType())
		{
			throw new InvalidOperationException(string.Format("Attempting to add listener with inconsistent signature for event {0}. Current listeners have type {1} and listener being added has type {2}", eventName, d.GetType().Name, listenerBeingAdded.GetType().Name));
		}
	}

	public static void OnListenerDisable(string eventName, Delegate listenerBeingRemoved)
	{
		Delegate d;
		if (!tableName.TryGetValue(eventName, out d))
		{
			throw new InvalidOperationException(string.Format("Attempting to remove listener for event {0} but Broadcaster doesn't know about this event.", eventName));
		}
		if (d == null)
		{
			throw new InvalidOperationException(string.Format("Attempting to remove listener for event {0} but current listener is null.", eventName));
		}
		if (d.GetType() != listenerBeingRemoved.GetType())
		{
			throw new InvalidOperationException(string.Format("Attempting to remove listener with inconsistent signature for event {0}. Current listeners have type {1} and listener being removed has type {2}", eventName, d.GetType().Name, listenerBeingRemoved.GetType().Name));
		}
	}

	/**
	 * An event whose last listener has gone leaves the table.
	 */
	public static void OnListenerDisabled(string eventName)
	{
		if (tableName[eventName] == null)
		{
			tableName.Remove(eventName);
		}
	}

	public static void OnBroadcastMessage(string eventName, TypeOfMessage messageType)
	{
		if (messageType == TypeOfMessage.requireReceiver && !tableName.ContainsKey(eventName))
		{
			throw new InvalidOperationException(string.Format("Sending event {0} but no listener found.", eventName));
		}
	}

	public static Exception GenerateMessageException(string eventName)
	{
		return new InvalidOperationException(string.Format("Sending event {0} but listeners have a different signature than the sender.", eventName));
	}
}
