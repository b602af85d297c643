/*
 * Maps each Events value to a UnityEvent that is created when its first listener is added. The
 * static methods reach the dictionary through the singleton instance, and it exists only once
 * Start has run Init.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventManager : Singleton<EventManager>
{
	public enum Events
	{
		MainPlayerChanged,
		CrossfaderGodHandTriggered
	}

	private Dictionary <Events, UnityEvent> _eventDictionary;

	private void Start()
    {
        Init();
    }

	private void Init ()
	{
		if (_eventDictionary == null)
		{
			_eventDictionary = new Dictionary<Events, UnityEvent>();
		}
	}

	public static void StartListening (Events eventToListen, UnityAction listener)
	{
		UnityEvent unityEvent;
		if (Instance._eventDictionary.TryGetValue(eventToListen, out unityEvent))
		{
			unityEvent.AddListener(listener);
		}
		else
		{
			// Adding the first listener for an event creates its UnityEvent. StopListening later
			// removes listeners but leaves the entry in place.
			unityEvent = new UnityEvent();
			unityEvent.AddListener(listener);
			Instance._eventDictionary.Add(eventToListen, unityEvent);
		}
	}

	public static void StopListening (Events eventToListen, UnityAction listener)
	{
		UnityEvent unityEvent;
		if (Instance._eventDictionary.TryGetValue(eventToListen, out unityEvent))
		{
			unityEvent.RemoveListener(listener);
		}
	}

	public static void TriggerEvent (Events eventToTrigger)
	{
		UnityEvent unityEvent;
		// Triggering an event that has never had a listener does nothing.
		if (Instance._eventDictionary.TryGetValue(eventToTrigger, out unityEvent))
		{
			unityEvent.Invoke();
		}
	}
}
