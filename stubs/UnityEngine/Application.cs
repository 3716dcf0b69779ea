// Stand-in for the Unity engine's Application, Time, Screen, Input, SystemInfo, QualitySettings
// and Debug, as an Android device would answer.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

	public enum SystemLanguage { English, Japanese }

	public static class Application
	{
		public static int targetFrameRate;
		public static string loadedLevelName = string.Empty;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), ".persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath {
			get {
				string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				return string.IsNullOrEmpty(path) ? Directory.GetCurrentDirectory() : path;
			}
		}

		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

		public static string temporaryCachePath { get { return persistentDataPath + "/Caches"; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isPlaying { get { return true; } }

		public static SystemLanguage systemLanguage {
			get {
				string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
				return lang.StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
			}
		}

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void OpenURL(string url) { Host.Print("[OpenURL] " + url); }

		public static void Quit() { Host.Print("[Quit]"); }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime = 1f / Host.FramesPerSecond;

		public static float deltaTime { get { return timeScale / Host.FramesPerSecond; } }

		public static float unscaledDeltaTime { get { return 1f / Host.FramesPerSecond; } }

		public static float realtimeSinceStartup { get { return unscaledTime; } }

		internal static void Advance()
		{
			time += deltaTime;
			unscaledTime += unscaledDeltaTime;
			frameCount++;
		}

		internal static void ResetClock()
		{
			time = 0f;
			unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
		public static float dpi = 160f;
	}

	public static class Input
	{
		static bool held;
		static int downFrame = -1;
		public static Vector3 mousePosition;

		// Host side: a finger on the screen at a position, or lifted.
		public static void SetMouse(bool down, Vector3 position)
		{
			if (down && !held) downFrame = Time.frameCount + 1;
			held = down;
			mousePosition = position;
		}

		internal static void Clear() { held = false; downFrame = -1; }

		public static bool GetMouseButton(int button) { return button == 0 && held; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && held && downFrame == Time.frameCount; }

		public static bool GetMouseButtonUp(int button) { return false; }

		public static int touchCount { get { return held ? 1 : 0; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier {
			get {
				string file = Path.Combine(Application.persistentDataPath, "device_id");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}

		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }

		public static string deviceModel { get { return "Stand-in device"; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }

		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

		public static void LogException(Exception e) { Host.Fail(e); }
	}
}
