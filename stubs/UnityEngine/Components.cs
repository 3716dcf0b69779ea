// Stand-in for the Unity engine's built-in components: renderers, text, colliders, the 2D
// rigidbody (moves under gravity each frame), the animator (SetBool(x, true) sends the
// animation-end messages that its controller names one frame later), audio and the camera.
// Audio prints what it would play.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public Material material = new Material();

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;
	}

	public class MeshRenderer : Renderer { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextAlignment { Left, Center, Right }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Font font;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public float mass = 1f;
		public bool isKinematic;
		public float angularVelocity;

		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			float scale = mode == ForceMode2D.Impulse ? 1f / mass : Time.fixedDeltaTime / mass;
			velocity = velocity + force * scale;
		}

		internal static void Simulate()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody2D body in Engine.LiveComponents().OfType<Rigidbody2D>().ToArray()) {
				if (body.isKinematic || !body.gameObject.activeInHierarchy) continue;
				body.velocity = body.velocity + Physics2D.gravity * (body.gravityScale * dt);
				body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
			}
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
	}

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float time;

		public int nameHash { get { return hash; } }
		public int fullPathHash { get { return hash; } }
		public float normalizedTime { get { return time; } }

		public bool IsName(string name) { return Animator.StringToHash(name) == hash || Animator.StringToHash("Base Layer." + name) == hash; }
	}

	public class RuntimeAnimatorController : Object { }

	// The controller's animation-end messages ("events") are sent one frame after a SetBool(x,
	// true) or a Play, as the animation clip's event would be.
	public class Animator : Behaviour
	{
		public string[] events = new string[0];
		public string state = "Base Layer.Default";
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

		public static int StringToHash(string name)
		{
			unchecked {
				int h = 17;
				foreach (char ch in name) h = h * 31 + ch;
				return h;
			}
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

		public void SetBool(int id, bool value)
		{
			bools[id] = value;
			if (value) Finish();
		}

		public bool GetBool(string name) { bool v; return bools.TryGetValue(StringToHash(name), out v) && v; }

		public void SetTrigger(string name) { Finish(); }

		public void SetInteger(string name, int value) { }

		public void SetFloat(string name, float value) { }

		public void Play(string name)
		{
			state = name.Contains(".") ? name : "Base Layer." + name;
			Finish();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { hash = StringToHash(state), time = 1f };
		}

		void Finish()
		{
			foreach (string e in events) Engine.SendNextFrame(gameObject, e);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Host.Print("[Sound] play " + (clip == null ? "(none)" : clip.name) + " volume " + volume + (loop ? " loop" : string.Empty));
		}

		public void PlayOneShot(AudioClip one) { PlayOneShot(one, 1f); }

		public void PlayOneShot(AudioClip one, float volumeScale)
		{
			Host.Print("[Sound] play " + (one == null ? "(none)" : one.name) + " volume " + volume * volumeScale);
		}

		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 4f;
		public Color backgroundColor = Color.black;

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		// The 480x800 base screen maps onto the orthographic view around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2f / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = orthographicSize * 2f / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z);
		}
	}
}
