// Stand-in for the Unity engine's Transform: the parent and children, positions (a child's world
// position is its parent's plus its local position), scale, lookups by name or path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform value, bool worldPositionStays)
		{
			Vector3 world = position;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
			if (worldPositionStays) position = world;
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive && !gameObject.isAsset) Engine.ActivityChanged(gameObject, isActive);
		}

		public Vector3 position {
			// Parent rotation and scale play no part here, whereas in Unity they rotate and scale
			// the local position into world space.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.children) {
					if (child.IsAlive && child.name == part) { next = child; break; }
				}
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.FindAll(c => c.IsAlive).GetEnumerator(); }
	}
}
