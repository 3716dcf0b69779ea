// Host-only class of the engine stand-in, for the example and the tests (Unity has no such
// class): resets the world, steps frames at 30 per second, runs for a number of seconds, and
// pauses or resumes the application. What the stand-ins would show is printed through Print.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public const int FramesPerSecond = 30;

		public static readonly List<string> Output = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void Print(string line)
		{
			lock (Output) Output.Add(line);
			Console.WriteLine(line);
		}

		internal static void Fail(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		public static void Reset()
		{
			Engine.Reset();
			Time.ResetClock();
			Application.loadedLevelName = string.Empty;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			PlayerPrefs.Reload();
			Resources.ClearCache();
			lock (Output) Output.Clear();
			Exceptions.Clear();
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame();
		}

		public static void Run(float seconds)
		{
			Step((int)System.Math.Round(seconds * FramesPerSecond));
		}

		public static bool RunUntil(Func<bool> condition, float seconds)
		{
			int frames = (int)(seconds * FramesPerSecond);
			for (int i = 0; i < frames && !condition(); i++) Engine.Frame();
			return condition();
		}

		public static void Pause() { Engine.Broadcast("OnApplicationPause", true); }

		public static void Resume() { Engine.Broadcast("OnApplicationPause", false); }

		public static IEnumerable<GameObject> Objects() { return Engine.LiveObjects(); }
	}
}
