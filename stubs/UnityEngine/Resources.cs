// Stand-in for the Unity engine's assets: Resources.Load reads Application.dataPath/Resources
// (a TextAsset from a text file, a GameObject from a prefab layout file, a blank Sprite or
// AudioClip placeholder where the art is missing), and the asset types the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".bytes" };

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && found != null) return found;
			found = Find(path, type);
			if (found != null) cache[key] = found;
			return found;
		}

		static Object Find(string path, Type type)
		{
			string file = Application.dataPath + "/Resources/" + path;
			string name = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab")) return Prefab.Load(file + ".prefab");
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				foreach (string ext in textExtensions) {
					if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = name };
				}
			}
			if (File.Exists(file + ".png") && (type.IsAssignableFrom(typeof(Sprite)) || type == typeof(Texture2D))) {
				Texture2D tex = new Texture2D(2, 2) { name = name };
				tex.LoadImage(File.ReadAllBytes(file + ".png"));
				if (type == typeof(Texture2D)) return tex;
				return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			}
			// Unity returns null for a path it cannot find, but these two types get a placeholder
			// instead.
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			return null;
		}

		/// <summary>
		/// Does nothing here, whereas Unity frees assets nothing references and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset(byte[] data) { this.data = data; }

		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

		public byte[] bytes { get { return data; } }
	}

	public enum TextureFormat { ARGB32, RGBA32, RGB24 }

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture2D : Object
	{
		public int width;
		public int height;
		public FilterMode filterMode;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		// Reads the size from a PNG header; the pixels themselves are not kept.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? string.Empty : texture.name };
		}
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Fixed at one second here, while in Unity it is the clip's real length.
		/// </summary>
		public float length { get { return 1f; } }
	}
}
