// The host example: builds the boot scene, runs the engine loop at 30 frames a second and reads
// commands from standard input, one a line:
//   wait SECONDS              run the game for that long
//   send PATH METHOD [ARG]    Unity's SendMessage to the object at PATH (a touch: send PATH OnTouch)
//   pause | resume            the application goes to the background (no frames run there, as on
//                             the device; wait still lets the time pass) or comes back
//   show                      the active objects, with the text they display
//   quit                      (also at the end of the input)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		BlockingCollection<string> commands = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();

		Host.Reset();
		BootScene.Build();
		Stopwatch clock = Stopwatch.StartNew();
		long frame = 0;
		int waitFrames = 0;
		while (true) {
			string command;
			if (waitFrames == 0 && commands.TryTake(out command)) {
				if (!Run(command.Trim(), ref waitFrames)) break;
				continue;
			}
			if (waitFrames == 0 && commands.IsCompleted) break;
			if (!paused) Host.Step();
			if (waitFrames > 0) waitFrames--;
			frame++;
			long ahead = frame * 1000 / Host.FramesPerSecond - clock.ElapsedMilliseconds;
			if (ahead > 0) Thread.Sleep((int)ahead);
		}
	}

	static bool paused;

	static bool Run(string command, ref int waitFrames)
	{
		string[] words = command.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0]) {
			case "quit": return false;
			case "wait": waitFrames = (int)(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) * Host.FramesPerSecond); break;
			case "pause": Host.Pause(); paused = true; break;
			case "resume": paused = false; Host.Resume(); break;
			case "show": Show(); break;
			case "send":
				GameObject target = words.Length > 2 ? GameObject.Find(words[1]) : null;
				if (target == null) Console.WriteLine("no active object " + (words.Length > 1 ? words[1] : string.Empty));
				else if (words.Length > 3) target.SendMessage(words[2], words[3]);
				else target.SendMessage(words[2]);
				break;
			default: Console.WriteLine("commands: wait SECONDS | send PATH METHOD [ARG] | pause | resume | show | quit"); break;
		}
		return true;
	}

	static void Show()
	{
		foreach (GameObject go in Host.Objects().Where(g => g.activeInHierarchy)) {
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			TextMesh text = go.GetComponent<TextMesh>();
			Console.WriteLine(text != null && text.text != string.Empty ? path + ": " + text.text.Replace("\n", " / ") : path);
		}
	}
}
