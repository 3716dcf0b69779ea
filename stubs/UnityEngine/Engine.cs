// Stand-in for the Unity engine's player loop: Awake when a component is added to an active
// object, Start before its first Update, Update, Invoke, coroutines, LateUpdate, then destroys
// and level loads at the end of the frame. Exceptions from game code are logged, as Unity does,
// and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invokes = new List<Invocation>();
		static Dictionary<Object, float> destroys = new Dictionary<Object, float>();
		internal static List<WWW> requests = new List<WWW>();
		static List<KeyValuePair<GameObject, string>> messages = new List<KeyValuePair<GameObject, string>>();
		static List<KeyValuePair<GameObject, string>> nextMessages = new List<KeyValuePair<GameObject, string>>();
		internal static string pendingLevel;
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		internal static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) g.destroyed = true;
			objects = new List<GameObject>();
			coroutines = new List<Coroutine>();
			invokes = new List<Invocation>();
			destroys = new Dictionary<Object, float>();
			messages = new List<KeyValuePair<GameObject, string>>();
			nextMessages = new List<KeyValuePair<GameObject, string>>();
			pendingLevel = null;
		}

		internal static void Register(GameObject g) { objects.Add(g); }

		internal static void SendNextFrame(GameObject g, string message) { nextMessages.Add(new KeyValuePair<GameObject, string>(g, message)); }

		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

		internal static IEnumerable<GameObject> Roots() { return LiveObjects().Where(g => g.transform.parent == null); }

		internal static IEnumerable<Component> LiveComponents()
		{
			return LiveObjects().SelectMany(g => g.components.ToArray()).Where(c => c.IsAlive).ToArray();
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return LiveComponents().OfType<MonoBehaviour>().ToArray();
		}

		// Makes a tree built off the scene (a copied prefab) live: registers it, then Awake and
		// OnEnable run on every behaviour of its active objects.
		internal static void Spawn(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Gather(root, tree);
			foreach (GameObject g in tree) { g.isAsset = false; Register(g); }
			foreach (GameObject g in tree) {
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) Wake(c);
			}
		}

		static void Gather(GameObject g, List<GameObject> tree)
		{
			tree.Add(g);
			foreach (Transform child in g.transform.children) Gather(child.gameObject, tree);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken || !b.IsAlive) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && b.IsAlive) Call(b, "OnEnable");
		}

		internal static void ActivityChanged(GameObject g, bool active)
		{
			List<GameObject> tree = new List<GameObject>();
			Gather(g, tree);
			foreach (GameObject o in tree) {
				if (o != g && !o.activeSelf) continue;
				foreach (Component c in o.components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null) continue;
					if (active) {
						if (!b.awoken) Wake(b);
						else if (b.enabled) Call(b, "OnEnable");
					} else if (b.awoken) {
						if (b.enabled) Call(b, "OnDisable");
						StopCoroutines(b);
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			float due = Time.time + t;
			if (!destroys.ContainsKey(obj) || destroys[obj] > due) destroys[obj] = due;
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject g = obj as GameObject;
			if (g != null) {
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray()) Retire(c);
				g.destroyed = true;
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null && !(comp is Transform)) {
				Retire(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			// A Transform passed in alone falls through to here and is only marked destroyed,
			// whereas Unity refuses to destroy a Transform and logs an error.
			obj.destroyed = true;
		}

		static void Retire(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken && !b.destroyed) {
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			string key = type.FullName + ":" + name + ":" + (value == null);
			MethodInfo found;
			if (!methods.TryGetValue(key, out found)) methods[key] = found = Lookup(type, name, value);
			return found;
		}

		static MethodInfo Lookup(Type type, string name, object value)
		{
			MethodInfo fallback = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)) {
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == (value == null ? 0 : 1)) return m;
					if (n <= 1 && fallback == null) fallback = m;
				}
			}
			return fallback;
		}

		internal static object Invoke(MonoBehaviour target, MethodInfo m, object value)
		{
			if (m == null) return null;
			try {
				object[] args = new object[0];
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1) {
					object v = value;
					Type p = ps[0].ParameterType;
					if (v != null && !p.IsInstanceOfType(v)) v = Convert.ChangeType(v, p, System.Globalization.CultureInfo.InvariantCulture);
					if (v == null && p.IsValueType) v = Activator.CreateInstance(p);
					args = new object[] { v };
				}
				object r = m.Invoke(target, args);
				if (r is IEnumerator && m.Name != "StartCoroutine") {
					StartCoroutine(target, (IEnumerator)r);
					return r;
				}
				return r;
			} catch (TargetInvocationException e) {
				Host.Fail(e.InnerException);
			}
			return null;
		}

		internal static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMessage(b.GetType(), name, null);
			if (m != null && m.GetParameters().Length == 0) Invoke(b, m, null);
		}

		internal static void Broadcast(string name, object value)
		{
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.IsAlive || !b.gameObject.activeInHierarchy || !b.awoken) continue;
				MethodInfo m = FindMessage(b.GetType(), name, value);
				if (m != null) Invoke(b, m, value);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new ArgumentNullException("routine");
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			c.Resume();
			return c;
		}

		static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner) c.done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time });
		}

		static bool Runs(MonoBehaviour b) { return b.IsAlive && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Frame()
		{
			foreach (WWW w in requests.ToArray()) w.WaitDone();
			requests.RemoveAll(w => w.isDone);
			Time.Advance();

			for (int pass = 0; pass < 10; pass++) {
				MonoBehaviour[] fresh = Behaviours().Where(b => Runs(b) && !b.started).ToArray();
				if (fresh.Length == 0) break;
				foreach (MonoBehaviour b in fresh) {
					if (!Runs(b) || b.started) continue;
					b.started = true;
					Call(b, "Start");
				}
			}

			// Bodies move once per frame, before Update, and no FixedUpdate message is ever sent;
			// Unity runs FixedUpdate and its physics step on a separate fixed-rate clock.
			Rigidbody2D.Simulate();
			foreach (MonoBehaviour b in Behaviours()) if (Runs(b) && b.started) Call(b, "Update");

			foreach (Invocation i in invokes.ToArray()) {
				if (i.due > Time.time) continue;
				invokes.Remove(i);
				if (i.owner == null) continue;
				Invoke(i.owner, FindMessage(i.owner.GetType(), i.method, null), null);
			}

			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.Ready()) c.Resume();
			}
			coroutines.RemoveAll(c => c.done);

			KeyValuePair<GameObject, string>[] sent = messages.ToArray();
			messages = nextMessages;
			nextMessages = new List<KeyValuePair<GameObject, string>>();
			foreach (var m in sent) if (m.Key != null) m.Key.SendMessage(m.Value, SendMessageOptions.DontRequireReceiver);

			foreach (MonoBehaviour b in Behaviours()) if (Runs(b) && b.started) Call(b, "LateUpdate");

			foreach (var d in destroys.ToArray()) {
				if (d.Value > Time.time) continue;
				destroys.Remove(d.Key);
				DestroyNow(d.Key);
			}
			// Only the roots without keepOnLoad are destroyed and the level name is set; no object
			// of the new level is created, where Unity's LoadLevel builds the named scene.
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject root in Roots()) if (!root.keepOnLoad) DestroyNow(root);
				Application.loadedLevelName = level;
			}
			objects.RemoveAll(g => g.destroyed);
		}
	}
}
