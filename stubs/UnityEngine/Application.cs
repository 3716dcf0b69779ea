// Stand-in for the Unity engine's Application, Time, Screen, Input, SystemInfo, QualitySettings
// and Debug, as an Android device would answer.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage { English, Japanese }

	public static class Application
	{
		public static int targetFrameRate;
		public static string loadedLevelName = string.Empty;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// Unlike Unity, which uses a fixed folder of the platform, this stub reads the
		/// UNITY_PERSISTENT_DATA_PATH variable, falls back to ".persistent" under the working
		/// directory, and creates the folder on each read.
		/// </summary>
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

		/// <summary>
		/// Only English or Japanese can come back here, chosen by whether the LANG variable starts
		/// with "ja"; Unity reports the device language from its much larger enum.
		/// </summary>
		public static SystemLanguage systemLanguage {
			get {
				string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
				return lang.StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
			}
		}

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		/// <summary>
		/// No browser opens; the address is only printed.
		/// </summary>
		public static void OpenURL(string url) { Host.Print("[OpenURL] " + url); }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float fixedDeltaTime = 1f / Host.FramesPerSecond;

		/// <summary>
		/// Each frame is a fixed 1/30 second times timeScale; Unity measures the real time between
		/// frames.
		/// </summary>
		public static float deltaTime { get { return timeScale / Host.FramesPerSecond; } }

		public static float unscaledDeltaTime { get { return 1f / Host.FramesPerSecond; } }

		internal static void Advance() { time += deltaTime; }

		internal static void ResetClock()
		{
			time = 0f;
			timeScale = 1f;
		}
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
	}

	// Touches reach the game as messages (send PATH OnTouch), so no button is ever held.
	public static class Input
	{
		public static bool GetMouseButton(int button) { return false; }

		public static bool GetMouseButtonDown(int button) { return false; }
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
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }

		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}
}
