// Stand-in for the Unity engine's UnityEngine.UI (Button, Image) and UnityEngine.EventSystems
// (IEventSystemHandler, ExecuteEvents: calls a handler interface on the target's components).
namespace UnityEngine.Events
{
	public class UnityEvent
	{
		// Handlers set in the editor; layouts set none.
		public int GetPersistentEventCount() { return 0; }

		public Object GetPersistentTarget(int index) { return null; }
	}
}

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Image : Behaviour
	{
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
