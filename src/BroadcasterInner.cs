using System;
using System.Collections.Generic;

/**
 * The table and checks shared by Broadcaster and every Broadcaster<T>: one delegate per event name,
 * of one signature.
 */
public static class BroadcasterInner
{
	public static TypeOfMessage receiverMode = TypeOfMessage.requireReceiver;
	public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	/**
	 * Makes sure the event has an entry, and that a listener being added fits the ones there.
	 */
	public static void OnListenerEnable(string eventName, Delegate listenerBeingAdded)
	{
		if (!eventTable.ContainsKey(eventName))
		{
			eventTable.Add(eventName, null);
		}
		Delegate d = eventTable[eventName];
		if (d != null && d.GetType() != listenerBeingAdded.GetType())
		{
			throw new InvalidOperationException(string.Format("Event {0} already has listeners of type {1}; a listener of type {2} cannot join them.", eventName, d.GetType().Name, listenerBeingAdded.GetType().Name));
		}
	}

	public static void OnListenerDisable(string eventName, Delegate listenerBeingRemoved)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventName, out d))
		{
			throw new InvalidOperationException(string.Format("Event {0} is not in the table, so no listener can be removed from it.", eventName));
		}
		if (d == null)
		{
			throw new InvalidOperationException(string.Format("Event {0} has no listener left to remove.", eventName));
		}
		if (d.GetType() != listenerBeingRemoved.GetType())
		{
			throw new InvalidOperationException(string.Format("Event {0} has listeners of type {1}; a listener of type {2} is not among them.", eventName, d.GetType().Name, listenerBeingRemoved.GetType().Name));
		}
	}

	/**
	 * An event whose last listener has gone leaves the table.
	 */
	public static void OnListenerDisabled(string eventName)
	{
		if (eventTable[eventName] == null)
		{
			eventTable.Remove(eventName);
		}
	}

	public static void OnBroadcastMessage(string eventName, TypeOfMessage messageType)
	{
		if (messageType == TypeOfMessage.requireReceiver && !eventTable.ContainsKey(eventName))
		{
			throw new InvalidOperationException(string.Format("Event {0} was sent and nobody listens for it.", eventName));
		}
	}

	public static Exception GenerateMessageException(string eventName)
	{
		return new InvalidOperationException(string.Format("Event {0} was sent with arguments that its listeners do not take.", eventName));
	}
}
