// Against the game server stand-in: the boot sync, chips, the daily share limit, downloads
// kept for callers, and the SNS reward, with the error paths that the code checks.
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using VelriNex;
using Xunit;

/// <summary>
/// Each test builds a new instance of this class, so the constructor boots a fresh device through
/// the server sync before every test, and state left by one test does not carry into the next.
/// </summary>
public class ServerTests
{
	public ServerTests() { World.Boot(); }

	static ServerManager SM { get { return ServerManager.Instance; } }

	/// <summary>
	/// Starts the routine on the server manager through Then and pumps the host until the finished
	/// flag is set; the assert fails if the routine takes longer than 10 seconds.
	/// </summary>
	static void Run(IEnumerator routine)
	{
		bool done = false;
		SM.StartCoroutine(Then(routine, () => done = true));
		Assert.True(Host.RunUntil(() => done, 10f));
	}

	/// <summary>
	/// A coroutine that yields on a nested coroutine resumes only after the nested one has
	/// finished, so end runs at the routine's real end and not at its first yield.
	/// </summary>
	static IEnumerator Then(IEnumerator routine, Action end)
	{
		yield return SM.StartCoroutine(routine);
		end();
	}

	[Fact]
	public void BootSyncFetchesSettingsArtAndTimeThenASecondStartSkipsThem()
	{
		string data = Application.persistentDataPath;
		Assert.Equal("1", Server.GetBind("admode_inter"));
		Assert.NotEmpty(Directory.GetFiles(data + "/Img"));
		Assert.Empty(Directory.GetFiles(data + "/zip", "*.downloadfile"));
		Assert.True(long.Parse(SM.time) > 1700000000L);
		Assert.Empty(Host.Exceptions);

		// A whole zip kept in the zip folder is unzipped without a download.
		Directory.Delete(data + "/Img", true);
		Assert.True(SM.Download(Server.APP_ROOT + "/zip/Img/Img", "Img.zip", "zip", 10));
		Assert.NotEmpty(Directory.GetFiles(data + "/Img"));

		// The marker file must survive the second start, and no partial download file may appear,
		// which shows that the second start skipped the art download.
		File.WriteAllText(data + "/title.png", "kept");
		Directory.Delete(data + "/zip", true);
		World.Restart();
		BootScene.Build();
		Assert.True(Host.RunUntil(() => SM.isServerInited, 30));
		Assert.Equal("kept", File.ReadAllText(data + "/title.png"));
		Assert.False(File.Exists(data + "/zip/Img_1.downloadfile"));

		// A start whose settings download fails shows the error and still downloads the art.
		string conf = App.confFileName;
		// The finally restores the settings file name even if the wait fails, so later tests read
		// the real settings.
		try {
			App.confFileName = "missing.txt";
			World.Fresh();
			BootScene.Build();
			// The art folder is the sign that the art download still ran after the settings
			// download failed.
			Assert.True(Host.RunUntil(() => Directory.Exists(Application.persistentDataPath + "/Img"), 30));
		} finally {
			App.confFileName = conf;
		}
		Assert.True(SM.isShowError);
	}

	[Fact]
	public void ChipsAreKeptOnTheServerAndGrantsWaitForTheDialog()
	{
		User.chip = 50;
		Run(SM.LocalToServer());
		User.chip = 0;
		Run(SM.ServerToLocal());
		Assert.Equal(50, User.chip);

		bool? result = null;
		// A negative amount spends chips, and the callback is resolved within the two host steps.
		SM.ChipAPI("boost", -20, r => result = r);
		Host.Step(2);
		Assert.True(result);
		Assert.Equal(30, User.chip);

		result = null;
		SM.ChipAPI("share", 20, r => result = r);
		Host.Step(2);
		// A grant does not call back until the player submits the dialog, and its chips are
		// already counted by then.
		Assert.Null(result);
		Assert.True(World.Printed("[Dialog] 賢者の石を20個GETしました!"));
		GameObject.Find("DialogManager").SendMessage("OnSubmit");
		Assert.True(result);
		Assert.Equal(50, User.chip);
	}

	[Fact]
	public void WrongSignatureOrNoConnectionShowsTheConnectionError()
	{
		string key = ServerManager.sKy;
		bool? result = null;
		try {
			// A key of the same length but different content, so the request signature does not
			// match.
			ServerManager.sKy = "ANOTHER_32_BYTE_ENCRYPTION_KEY__";
			SM.ChipAPI("login", 0, r => result = r);
			Host.Step(2);
		} finally {
			ServerManager.sKy = key;
		}
		Assert.False(result);
		Assert.True(World.Printed(User.language == "Japanese" ? "[Dialog] 接続エラー" : "[Dialog] Interrupte connection."));

		string proxy = Environment.GetEnvironmentVariable("http_proxy");
		try {
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
			Run(SM.LocalToServer());
		} finally {
			Environment.SetEnvironmentVariable("http_proxy", proxy);
		}
		Assert.True(SM.isShowError);
		Assert.True(World.Printed("[Dialog] 接続エラー: " + Server.GetBind("server_error_mes")));
	}

	[Fact]
	public void SharesAreLimitedPerDay()
	{
		int allowed = 0, refused = 0;
		// Four share calls in one day give three allowed and one refused.
		for (int i = 0; i < 4; i++) Run(SM.limitCallShare(ok => { if (ok) allowed++; else refused++; }));
		Assert.Equal(3, allowed);
		Assert.Equal(1, refused);
		Assert.True(World.Printed("[Dialog] 本日のシェアは上限に達しました。"));
	}

	[Fact]
	public void DownloadsAreKeptForCallers()
	{
		Run(SM.DownloadText(Server.APP_ROOT, App.confFileName));
		Assert.Equal("1", SM.GetText(App.confFileName)["admode_inter"]);
		// An unknown file name gives an empty result rather than an exception.
		Assert.Empty(SM.GetText("missing.txt"));
		Run(SM.DownloadBGM(Server.APP_ROOT + "/Img", "screenshot.png"));
		Assert.True(SM.audios.ContainsKey("screenshot.png"));
		Run(SM.GetNowTimeFormat());
		Assert.NotEqual(string.Empty, SM.timeFormat);
		// Only checks that the routine finishes within the Run timeout.
		Run(SM.Inited());
	}

	[Fact]
	public void SharingFromABoostEarnsTwentyChipsOnce()
	{
		User.chip = 0;
		App.isPostBoost = true;
		Intent.Share("Playing", "http://example.com");
		Assert.True(Host.RunUntil(() => World.Printed("[Dialog] 賢者の石をGETしました!"), 5f));
		Assert.True(World.Printed("[Share sheet]"));
		Assert.Equal(20, User.chip);
		Assert.False(App.isPostBoost);
		GameObject.Find("DialogManager").SendMessage("OnSubmit");
		// The share count rises only after the reward dialog is submitted.
		Assert.Equal(1, PlayerPrefs.GetInt("shareCnt"));
		User.chip = 0;
		// Reading chips back from the server shows that the reward was stored there and not only
		// locally.
		Run(SM.ServerToLocal());
		Assert.Equal(20, User.chip);

		App.isPostBoost = true;
		// Cancelling clears the boost flag and grants no chips.
		GameObject.Find("SNSManager").SendMessage("OnPostTwitter", "Cancel");
		Assert.False(App.isPostBoost);
		Assert.Equal(20, User.chip);
	}
}
