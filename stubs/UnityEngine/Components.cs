// Stand-in for the Unity engine's built-in components: renderers, text, colliders, the 2D
// rigidbody (moves under gravity each frame), the animator (SetBool(x, true) sends the
// animation-end messages that its controller names one frame later), audio and the camera.
// Audio prints what it would play.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D { }

	public class Rigidbody2D : Component
	{
		Vector2 velocity;

		// A force acts for one physics step on a body of mass 1.
		public void AddForce(Vector2 force) { velocity = velocity + force * Time.fixedDeltaTime; }

		internal static void Simulate()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody2D body in Engine.LiveComponents().OfType<Rigidbody2D>().ToArray()) {
				if (!body.gameObject.activeInHierarchy) continue;
				body.velocity = body.velocity + Physics2D.gravity * dt;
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

		public int nameHash { get { return hash; } }
	}

	// The controller's animation-end messages ("events") are sent one frame after a SetBool(x,
	// true) or a Play, as the animation clip's event would be.
	public class Animator : Behaviour
	{
		public string[] events = new string[0];
		public string state = "Base Layer.Default";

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
			if (value) Finish();
		}

		public void Play(string name)
		{
			state = name.Contains(".") ? name : "Base Layer." + name;
			Finish();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { hash = StringToHash(state) };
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
		public bool loop;
		public bool mute;

		public void Play()
		{
			Host.Print("[Sound] play " + (clip == null ? "(none)" : clip.name) + " volume " + volume + (loop ? " loop" : string.Empty));
		}

		public void PlayOneShot(AudioClip one) { PlayOneShot(one, 1f); }

		public void PlayOneShot(AudioClip one, float volumeScale)
		{
			Host.Print("[Sound] play " + (one == null ? "(none)" : one.name) + " volume " + volume * volumeScale);
		}

		public void Stop() { }
	}

	public class Camera : Behaviour
	{
		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
	}
}
