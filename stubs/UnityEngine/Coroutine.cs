// Stand-in for the Unity engine's coroutines: yield return null, WaitForSeconds (scaled time),
// a nested IEnumerator or Coroutine (waits for it), a WWW (waits until done); any other value
// waits one frame.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		float waitUntil = -1f;
		Coroutine child;
		WWW request;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready()
		{
			if (waitUntil >= 0f && Time.time < waitUntil - 0.0001f) return false;
			if (child != null && !child.done) return false;
			if (request != null && !request.isDone) return false;
			waitUntil = -1f;
			child = null;
			request = null;
			return true;
		}

		internal void Resume()
		{
			while (!done) {
				bool more;
				try {
					more = routine.MoveNext();
				} catch (System.Exception e) {
					done = true;
					Host.Fail(e);
					return;
				}
				if (!more) { done = true; return; }
				object y = routine.Current;
				if (y is WaitForSeconds) { waitUntil = Time.time + ((WaitForSeconds)y).seconds; return; }
				if (y is Coroutine) {
					child = (Coroutine)y;
					if (child.done) { child = null; continue; }
					return;
				}
				if (y is IEnumerator) {
					child = Engine.StartCoroutine(owner, (IEnumerator)y);
					if (child.done) { child = null; continue; }
					return;
				}
				if (y is WWW) { request = (WWW)y; return; }
				return;
			}
		}
	}
}
