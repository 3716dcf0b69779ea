// Stand-in for the Unity engine's UnityEngine.UI (Button, Image) and UnityEngine.EventSystems
// (IEventSystemHandler, ExecuteEvents: calls a handler interface on the target's components).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action call) { listeners.Add(call); }

		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }

		// Handlers set in the editor; layouts set none.
		public int GetPersistentEventCount() { return 0; }

		public Object GetPersistentTarget(int index) { return null; }
	}
}

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
	}

	public class Text : Behaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public class BaseEventData { }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T>(T handler, BaseEventData eventData);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			T[] handlers = target.GetComponents<T>();
			foreach (T h in handlers) functor(h, eventData);
			return handlers.Length > 0;
		}
	}
}
