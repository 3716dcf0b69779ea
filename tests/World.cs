// Test helper: a fresh device (persistent data folder) for each test, the game server stand-in
// on a free loopback port for the whole run (reached through http_proxy, as start.sh does), and
// the boot scene built as the example builds it.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
	public static readonly string Root = FindRoot();
	static Process server;

	static string FindRoot()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
		return dir;
	}

	// A new device: empty persistent data, nothing in the scene.
	public static void Fresh()
	{
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Root);
		UnityEngine.Random.InitState(1);
		Restart();
	}

	// The same device started again: what was saved stays, the scene and memory do not.
	public static void Restart()
	{
		Host.Reset();
		Memorizer.SAVE_FILEPATH = Application.persistentDataPath + "/save_data";
		Memorizer.list.Clear();
		VelriNex.Server.bind = null;
		VelriNex.App.isInit = false;
		VelriNex.App.isPostBoost = false;
		Global.interstitial_cnt = 0;
	}

	public static void StartServer()
	{
		if (server != null && !server.HasExited) return;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string state = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
		string exe = Path.Combine(Root, "stubs/GameServer/bin/Debug/net48/GameServer.exe");
		server = Process.Start(new ProcessStartInfo("mono", exe + " " + port + " " + Path.Combine(Root, "stubs/GameServer") + " " + state) {
			UseShellExecute = false, RedirectStandardOutput = true });
		server.OutputDataReceived += (s, e) => { };
		server.BeginOutputReadLine();
		EventHandler stop = (s, e) => { if (!server.HasExited) server.Kill(); };
		AppDomain.CurrentDomain.ProcessExit += stop;
		AppDomain.CurrentDomain.DomainUnload += stop;
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		using (WebClient probeClient = new WebClient { Proxy = new WebProxy("http://127.0.0.1:" + port) }) {
			for (int i = 0; i < 100; i++) {
				try { probeClient.DownloadString(VelriNex.Server.AMS_TIME); return; } catch (WebException) { System.Threading.Thread.Sleep(100); }
			}
		}
		throw new InvalidOperationException("game server stand-in did not start");
	}

	// A first start of the game on a new device, through the boot sync with the server.
	public static void Boot()
	{
		StartServer();
		Fresh();
		BootScene.Build();
		Assert.True(Host.RunUntil(() => ServerManager.Instance.isServerInited, 30), "server sync");
		Host.Run(2f);
	}

	// A returning player (the opening story seen, and the explanations given): the game starts on
	// Main; returns when ProdScene is shown.
	public static void StartGame(params int[] explained)
	{
		StartServer();
		Fresh();
		char[] record = new string('0', VelriNex.App.MAX_TUTORIAL).ToCharArray();
		record[0] = '1';
		foreach (int n in explained) record[n] = '1';
		PlayerPrefs.SetString("isExplained", new string(record));
		BootScene.Build();
		WaitProdScene();
	}

	// A first start: the opening story, skipped with its button; returns when ProdScene is shown.
	public static void FirstStart()
	{
		StartServer();
		Fresh();
		BootScene.Build();
		Assert.True(Host.RunUntil(() => GameObject.Find("StoryManager/SkipButton(Clone)") != null, 30), "story");
		GameObject.Find("StoryManager/SkipButton(Clone)").SendMessage("OnTouch");
		WaitProdScene();
	}

	public static void WaitProdScene()
	{
		Assert.True(Host.RunUntil(() => GameObject.Find("ProdScene") != null && ServerManager.Instance.isServerInited
			&& StatusObject.Instance != null && StatusObject.Instance.isUpdate, 30), "ProdScene");
		Host.Run(0.5f);
	}

	public static void Touch(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object " + path);
		go.SendMessage("OnTouch");
	}

	public static bool Printed(string text)
	{
		lock (Host.Output) return Host.Output.Exists(line => line.Contains(text));
	}
}
