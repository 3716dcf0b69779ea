// Stand-in for the Unity engine's GameObject: components, tags, activity, Find by name or path,
// and SendMessage by name through reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool isAsset;
		bool active = true;

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
		/// project is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asAsset)
		{
			objectName = name;
			isAsset = asAsset;
			components.Add(new Transform());
			components[0].gameObject = this;
			if (!isAsset) Engine.Register(this);
		}

		internal override bool IsAlive { get { return !destroyed; } }

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get {
				if (!active) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (was != now && !isAsset) Engine.ActivityChanged(this, now);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (!isAsset) Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && c.IsAlive) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() { return components.Where(c => c is T && c.IsAlive).Cast<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, found, includeInactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (!(c is MonoBehaviour) || !c.IsAlive) continue;
				MethodInfo m = Engine.FindMessage(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				Engine.Invoke((MonoBehaviour)c, m, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		// A path ("a/b") matches an active object whose own and parents' names end with it; a
		// leading "/" ties the path to a root object.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject g in Engine.LiveObjects()) {
				if (!g.activeInHierarchy) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
				if (i < 0 && (!rooted || t == null)) return g;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just finds nothing and gives null in this stub, unlike
			// Unity, which throws.
			return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

	}
}
