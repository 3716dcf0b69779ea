// Stand-in for the Unity engine's UnityEngine.Object: Unity-null (a destroyed object compares
// equal to null), Destroy at the end of the frame, Instantiate as a deep copy, DontDestroyOnLoad
// and FindObjectOfType over the live objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		internal virtual bool IsAlive { get { return !destroyed; } }

		/// <summary>
		/// Gives the short type name, as in "Player (GameObject)". Unity shows the
		/// namespace-qualified name, as in "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.IsAlive; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || !a.IsAlive;
			bool bNull = ReferenceEquals(b, null) || !b.IsAlive;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject) return Prefab.Copy((GameObject)original);
			if (original is Component) {
				Component c = (Component)original;
				GameObject copy = Prefab.Copy(c.gameObject);
				int index = c.gameObject.components.IndexOf(c);
				return copy.components[index];
			}
			// Any other Object comes back as the same instance here, whereas Unity returns a new
			// copy.
			return original;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object FindObjectOfType(Type type)
		{
			return Engine.LiveComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
