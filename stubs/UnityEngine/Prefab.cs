// Stand-in for the Unity engine's prefabs: a layout file (JSON, read with Newtonsoft.Json) becomes
// a GameObject tree, and Instantiate deep-copies a tree, its components' serialized fields and
// children; references to objects inside the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class Prefab
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static GameObject Load(string file)
		{
			JObject layout = JObject.Parse(File.ReadAllText(file));
			List<Action> links = new List<Action>();
			GameObject root = Build(layout, null, links);
			foreach (Action link in links) link();
			return root;
		}

		static GameObject Build(JObject node, GameObject parent, List<Action> links)
		{
			GameObject go = new GameObject((string)node["name"] ?? "GameObject", true);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			if (node["tag"] != null && (string)node["tag"] != string.Empty) go.tag = (string)node["tag"];
			if (node["position"] != null) go.transform.localPosition = ToVector((JArray)node["position"]);
			if (node["scale"] != null) go.transform.localScale = ToVector((JArray)node["scale"]);
			JObject components = node["components"] as JObject;
			if (components != null) {
				foreach (JProperty p in components.Properties()) {
					Type type = FindType(p.Name);
					if (type == null) throw new InvalidDataException("Unknown component " + p.Name + " in layout " + go.name);
					Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
					foreach (JProperty f in ((JObject)p.Value).Properties()) {
						Component target = c;
						JProperty field = f;
						links.Add(() => SetMember(target, field.Name, field.Value, go));
					}
				}
			}
			JArray children = node["children"] as JArray;
			if (children != null) foreach (JObject child in children) Build(child, go, links);
			if (node["active"] != null && !(bool)node["active"]) go.SetActive(false);
			return go;
		}

		static Vector3 ToVector(JArray a) { return new Vector3((float)a[0], (float)a[1], a.Count > 2 ? (float)a[2] : 0f); }

		static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				t = all.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.Name == name || x.FullName == name));
				if (t != null) break;
			}
			types[name] = t;
			return t;
		}

		static void SetMember(Component c, string name, JToken value, GameObject self)
		{
			GameObject root = self.transform.root.gameObject;
			for (Type t = c.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, Fields);
				if (f != null) { f.SetValue(c, Convert(value, f.FieldType, root)); return; }
				PropertyInfo p = t.GetProperty(name, Fields);
				if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType, root), null); return; }
			}
			throw new InvalidDataException("No field " + name + " on " + c.GetType().Name);
		}

		static object Convert(JToken value, Type type, GameObject root)
		{
			if (type.IsArray && value is JArray) {
				Type element = type.GetElementType();
				JArray items = (JArray)value;
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], element, root), i);
				return array;
			}
			if (value.Type == JTokenType.String && typeof(Object).IsAssignableFrom(type)) {
				string s = (string)value;
				if (s.StartsWith("@")) return Resources.Load(s.Substring(1), type);
				if (s.StartsWith("#")) {
					string path = s.Substring(1);
					GameObject go = path == string.Empty ? root : root.transform.Find(path).gameObject;
					if (type == typeof(GameObject)) return go;
					return go.GetComponent(type);
				}
			}
			return value.ToObject(type);
		}

		// Unity copies the serialized fields: every public field and every [SerializeField] field
		// of a script, and the state of the engine's own components.
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Prefab).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					// Such a field is copied whatever its type, a Dictionary or a delegate
					// included. Unity copies only fields of types it can serialize and leaves the
					// others at the clone's initial value.
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
				}
			}
		}

		internal static GameObject Copy(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray()) {
				Component from = pair.Key as Component;
				if (from == null || from is Transform) continue;
				foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(pair.Value, Remap(f.GetValue(from), map));
			}
			Engine.Spawn(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name, true);
			map[original] = go;
			map[original.transform] = go.transform;
			go.tag = original.tag;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components) {
				if (c is Transform || !c.IsAlive) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				made.gameObject = go;
				go.components.Add(made);
				map[c] = made;
				if (c is Behaviour) ((Behaviour)made).enabled = ((Behaviour)c).enabled;
			}
			foreach (Transform child in original.transform.children) {
				if (!child.IsAlive) continue;
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
				childCopy.transform.localPosition = child.localPosition;
			}
			if (!original.activeSelf) go.SetActive(false);
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : value;
			}
			Array array = value as Array;
			if (array != null) {
				Array clone = (Array)array.Clone();
				for (int i = 0; i < clone.Length; i++) clone.SetValue(Remap(clone.GetValue(i), map), i);
				return clone;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList clone = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) clone.Add(Remap(item, map));
				return clone;
			}
			// Any other reference, such as a plain class instance, is shared by the original and
			// the clone here. Unity gives the clone its own copy of a serializable class.
			return value;
		}
	}
}
