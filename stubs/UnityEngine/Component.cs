// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: lookups through the
// owning object, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }

		public Transform transform { get { return owner.transform; } }

		/// <summary>
		/// Any tag string is accepted here; Unity throws for a tag not defined in the project.
		/// </summary>
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public override string name { get { return owner.name; } set { owner.name = value; } }

		internal override bool IsAlive { get { return !destroyed && owner != null && !owner.destroyed; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour && awoken && owner.activeInHierarchy) Engine.Call((MonoBehaviour)this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo m = Engine.FindMessage(GetType(), methodName, null);
			return StartCoroutine((IEnumerator)m.Invoke(this, new object[0]));
		}

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}
}
