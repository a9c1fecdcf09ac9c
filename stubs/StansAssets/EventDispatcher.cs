// Stands in for Stan's Assets' UnionAssets.FLE event system (EventDispatcher, CEvent): listeners by event name, with or without the event.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
	/// <summary>
	/// Listeners are kept per event name without duplicates. dispatch calls them in the order they
	/// were added, over a copy of the list, and parameterless ones get no CEvent.
	/// </summary>
	public class CEvent
	{
		public CEvent(object data)
		{
			this.data = data;
		}

		public object data;
	}

	public class EventDispatcher : MonoBehaviour
	{
		private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string eventName, Action handler)
		{
			add(eventName, handler);
		}

		public void addEventListener(string eventName, Action<CEvent> handler)
		{
			add(eventName, handler);
		}

		public void removeEventListener(string eventName, Action<CEvent> handler)
		{
			remove(eventName, handler);
		}

		private void add(string eventName, Delegate handler)
		{
			if (!listeners.ContainsKey(eventName)) listeners[eventName] = new List<Delegate>();
			if (!listeners[eventName].Contains(handler)) listeners[eventName].Add(handler);
		}

		private void remove(string eventName, Delegate handler)
		{
			if (listeners.ContainsKey(eventName)) listeners[eventName].Remove(handler);
		}

		public void dispatch(string eventName, object data)
		{
			if (!listeners.ContainsKey(eventName)) return;
			foreach (Delegate handler in listeners[eventName].ToArray())
			{
				if (handler is Action) ((Action)handler)();
				else ((Action<CEvent>)handler)(new CEvent(data));
			}
		}
	}
}

// Stan's Assets singletons: one object kept across scenes, made on first use
public class SA_Singleton<T> : UnionAssets.FLE.EventDispatcher where T : MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
}

public class ISN_Singleton<T> : SA_Singleton<T> where T : MonoBehaviour
{
}
