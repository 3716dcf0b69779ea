// The game's start, story, scenes, tapping, growth, background progress, auto save and visual
// helpers, each booted as the example does and driven as the player or the device would.
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : System.IDisposable
{
	/// <summary>
	/// xUnit calls Dispose after each test, so any exception the game code logged fails that test.
	/// </summary>
	public void Dispose() { Assert.Empty(Host.Exceptions); }

	/// <summary>
	/// Instantiated story pieces carry the "(Clone)" suffix under StoryManager.
	/// </summary>
	static GameObject Story(string piece) { return GameObject.Find("StoryManager/" + piece + "(Clone)"); }

	static void BootFresh()
	{
		World.StartServer();
		World.Fresh();
		BootScene.Build();
		// A fresh start is expected to reach the story, so boot waits up to 10 for its text.
		Assert.True(Host.RunUntil(() => Story("Text") != null, 10), "story");
	}

	static int Count(string line)
	{
		// Host.Output is locked while it is counted, so lines written meanwhile cannot change the
		// list under the query.
		lock (Host.Output) return Host.Output.Count(l => l.Contains(line));
	}

	[Fact]
	public void FirstStartPlaysTheStoryLaterStartsGoToMain()
	{
		BootFresh();
		// The first start goes to the Story level, with neither the Init object nor ProdScene
		// built.
		Assert.Equal("Story", Application.loadedLevelName);
		Assert.NotNull(Story("Story"));
		Assert.Null(GameObject.Find("Init"));
		Assert.Null(GameObject.Find("ProdScene"));
		World.Touch("StoryManager/SkipButton(Clone)");
		World.WaitProdScene();

		World.Restart();
		BootScene.Build();
		// A later start goes to Main, plays BGM0 and builds no story pieces.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName != string.Empty, 5));
		Assert.Equal("Main", Application.loadedLevelName);
		World.WaitProdScene();
		Assert.True(World.Printed("[Sound] play BGM0"));
		Assert.Null(Story("Story"));
		Assert.NotNull(GameObject.Find("CommonScene/MainCamera"));
		Assert.NotNull(GameObject.Find("ProdScene/TouchProd/TouchProd"));
	}

	[Fact]
	public void StoryScrollsSlidesSkipsAndReplays()
	{
		BootFresh();
		CommonSetting text = Story("Text").GetComponent<CommonSetting>();
		float y = text.y;
		Host.Run(1f);
		// The text scrolls 30 per second on its own. A slide of 100 moves it 100 further, and a
		// slide of -1000 leaves it where it is.
		Assert.Equal(y - 30f, text.y);
		GameObject.Find("StoryManager").SendMessage("OnSlide", "100");
		Assert.Equal(y - 130f, text.y);
		GameObject.Find("StoryManager").SendMessage("OnSlide", "-1000");
		Assert.Equal(y - 130f, text.y);

		// Finishing through bt_start loads Main, removes the story pieces, and records explanation
		// 0 and the story0 achievement.
		World.Touch("StoryManager/Text(Clone)/bt_start");
		World.WaitProdScene();
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Null(Story("Text"));
		Assert.Null(Story("SkipButton"));
		Assert.True(ExplainManager.Instance.isExplained[0]);
		Assert.Equal(1, DataManager.Instance.achievement["story0"]);

		// Replayed from the shop, as the story item does; the skip comes back to ProdScene.
		SceneCreator.Instance.BackDirectories("PurchaseScene");
		// The replay shows no bt_start and leaves no PurchaseScene behind. Skipping then returns
		// to ProdScene within a second.
		StoryManager.Instance.ChangeStoryScene(1);
		Assert.True(Host.RunUntil(() => Story("Text") != null, 5));
		Assert.Equal("Story", Application.loadedLevelName);
		Assert.Null(GameObject.Find("StoryManager/Text(Clone)/bt_start"));
		Assert.Null(GameObject.Find("PurchaseScene"));
		World.Touch("StoryManager/SkipButton(Clone)");
		Host.Run(1f);
		Assert.NotNull(GameObject.Find("ProdScene/TouchProd/TouchProd"));
		Assert.Null(Story("Text"));
	}

	[Fact]
	public void ScenesAreBuiltCachedOrDestroyedWithAnInterstitialEveryThirdChange()
	{
		World.StartGame();
		SceneCreator sc = SceneCreator.Instance;
		GameObject prod = GameObject.Find("ProdScene");
		Global.interstitial_cnt = 1; // counted from the start's change, the binds read

		// With the count at 1, the change to StatusScene makes 2. The next change shows the
		// interstitial and resets the count to 0.
		sc.CreateDirectories("StatusScene", 1);
		GameObject status = GameObject.Find("StatusScene");
		Assert.Same(status, sc.nowScene);
		// ProdScene is only hidden when StatusScene opens, so the same object comes back active.
		// StatusScene is destroyed instead, which Unity's overloaded == shows as null.
		Assert.False(prod.activeSelf);
		Assert.Equal(2, Global.interstitial_cnt);

		Host.Run(1.5f);
		AdManager.ins.interstitial_type = string.Empty;
		sc.CreateDirectories("ProdScene", 2);
		Host.Step();
		Assert.Equal("trans_inter", AdManager.ins.interstitial_type);
		Assert.Equal(0, Global.interstitial_cnt);
		Assert.Same(prod, sc.nowScene);
		Assert.True(prod.activeSelf);
		Assert.True(status == null);

		sc.CreateDirectories("PurchaseScene");
		Host.Step();
		// Asking twice for PurchaseScene leaves one instance, ProdScene stays active and no
		// indicator is left over.
		sc.CreateDirectories("PurchaseScene");
		Host.Step();
		Assert.Single(Host.Objects(), g => g.name == "PurchaseScene");
		Assert.True(prod.activeSelf);
		Assert.Null(GameObject.Find("FilterManager/Indicator"));

		// Going back to StatusScene destroys PurchaseScene. Going back to PurchaseScene rebuilds
		// it as the active scene and removes StatusScene.
		sc.BackDirectories("StatusScene");
		GameObject purchase = GameObject.Find("PurchaseScene");
		Assert.Null(purchase);
		sc.BackDirectories("PurchaseScene");
		Assert.True(sc.nowScene.activeSelf);
		Assert.Equal("PurchaseScene", sc.nowScene.name);
		Assert.Null(GameObject.Find("StatusScene"));
		Assert.Equal(2, Global.interstitial_cnt);

		// A layout three folders deep is loaded by its whole path.
		string data = Application.persistentDataPath + "/data";
		// A prefab file is written three folders deep under a temporary data root, with dirList
		// naming each folder and the file. UNITY_DATA_PATH is set back to World.Root in finally
		// even if the load throws.
		System.IO.Directory.CreateDirectory(data + "/Resources/Deep/A/B");
		System.IO.File.WriteAllText(data + "/Resources/Deep/A/B/Leaf.prefab", "{\"name\": \"Leaf\", \"active\": true}");
		System.Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
		try {
			sc.dirList = new TextAsset(System.Text.Encoding.UTF8.GetBytes("Deep/A\nDeep/A/B\nDeep/A/B/Leaf.prefab"));
			sc.BackDirectories("Deep");
		} finally {
			System.Environment.SetEnvironmentVariable("UNITY_DATA_PATH", World.Root);
		}
		Assert.NotNull(GameObject.Find("Deep/A/B/Leaf"));
	}

	[Fact]
	public void TapsMakeMPSendHelpersAndExplainAtTheFifteenth()
	{
		World.FirstStart();
		DataManager DM = DataManager.Instance;
		GameObject helpers = GameObject.Find("ProdScene/TouchProd");
		// Taps are counted against a baseline of the helpers and SE0 lines already present.
		int flying = helpers.GetComponentsInChildren<Kobito>().Length;
		decimal prod = DM.Prod;
		int se = Count("[Sound] play SE0");

		// One tap adds 1 MP, plays SE0 once, shows +1 and sends one kobito0 helper. The helper
		// rises over 1 unit in 0.3 s and is destroyed within 3.3 s.
		World.Touch("ProdScene/TouchProd/TouchProd");
		Assert.Equal(prod + 1m, DM.Prod);
		Assert.Equal(1m, DM.touch);
		Assert.Equal(1, DM.achievement["touchProd0"]);
		Assert.Equal(se + 1, Count("[Sound] play SE0"));
		Assert.Equal("+1", GameObject.Find("ProdScene/TouchProd/TouchProd/DamageTemplate").GetComponent<TextMesh>().text);
		Kobito[] now = helpers.GetComponentsInChildren<Kobito>();
		Assert.Equal(flying + 1, now.Length);
		Kobito helper = now.Last();
		Assert.Equal("kobito0", helper.name);
		float low = helper.transform.position.y;
		Host.Run(0.3f);
		Assert.True(helper.transform.position.y > low + 1f);
		Host.Run(3f);
		Assert.True(helper == null);

		TextMesh explain = ExplainManager.Instance.GetComponent<TextMesh>();
		// i = 2 to 14 is thirteen more taps, fourteen in all, with no explanation. The fifteenth
		// tap shows it.
		for (int i = 2; i < 15; i++) World.Touch("ProdScene/TouchProd/TouchProd");
		Assert.Equal(string.Empty, explain.text);
		World.Touch("ProdScene/TouchProd/TouchProd");
		Assert.Equal("ボタンをタップするとＭＰがたまるよ", explain.text);
		Assert.Equal(15m, DM.touch);
	}

	[Fact]
	public void TapWithAnUnknownTouchItemMakesNothing()
	{
		World.StartGame();
		DataManager DM = DataManager.Instance;
		// An item name without a match leaves Prod and touch unchanged and shows no damage text.
		DM.TouchprodName = "touchProd9";
		decimal prod = DM.Prod;
		World.Touch("ProdScene/TouchProd/TouchProd");
		Assert.Equal(prod, DM.Prod);
		Assert.Equal(0m, DM.touch);
		Assert.Null(GameObject.Find("ProdScene/TouchProd/TouchProd/DamageTemplate"));
	}

	[Fact]
	public void SpeedLevelsUpTheStageWithItsNoticesAndHelpers()
	{
		World.StartGame();
		DataManager DM = DataManager.Instance;
		SpriteSetting stage = GameObject.Find("ProdScene/Stage/Stage").GetComponent<SpriteSetting>();
		Assert.NotNull(GameObject.Find("ProdScene/Stage0"));
		Assert.Equal("ProdScene/Stage/Stage1.png", stage.path);

		// Speed 5 raises the level in steps. Three frames reach level 3 with its notices, the
		// Stage2 image and one SE6; three more reach level 4 and Stage4 without another SE6.
		DM.Speed = 5m;
		Host.Step(3);
		Assert.Equal(3, DM.charaLevel);
		Assert.True(World.Printed("[IGAWorks] firstTimeExperience NotifyPid"));
		Assert.True(World.Printed("[Tapjoy] action complete tapjoy-cpe-stage3"));
		Assert.Equal("ProdScene/Stage/Stage2.png", stage.path);
		Assert.Equal(1, Count("[Sound] play SE6"));
		Host.Step(3);
		Assert.Equal(4, DM.charaLevel);
		Assert.NotNull(GameObject.Find("ProdScene/Stage4"));
		Assert.Equal(1, Count("[Sound] play SE6"));

		Host.Run(1f);
		// A second later at least three helpers are flying.
		Assert.True(GameObject.Find("ProdScene/TouchProd").GetComponentsInChildren<Kobito>().Length >= 3);
	}

	[Fact]
	public void PauseHandsTheGameToTheServiceAndResumeTakesItsResults()
	{
		// Started with 17, unlike the no-argument start below, pause starts the service and writes
		// isQuitBack as true. Two real seconds then pass before resume.
		World.StartGame(17);
		DataManager DM = DataManager.Instance;
		decimal prod = DM.Prod;
		Host.Pause();
		Assert.True(World.Printed("[Notification] background service started"));
		Assert.Equal("true", Memorizer.GetString("isQuitBack"));
		System.Threading.Thread.Sleep(2000);
		Host.Resume();
		Assert.True(Host.RunUntil(() => BackGroundManager.Instance.isCalced, 10));
		// Half speed (1 MP/s) for the two seconds away, as the service reports it.
		Assert.InRange(DM.Prod, prod + 0.9m, prod + 1.9m);
		// After the results are taken, isQuitBack reads false again.
		Assert.Equal("false", DM.isQuitBack);
	}

	[Fact]
	public void PauseBeforeTheTutorialEndsHandsNothingOver()
	{
		World.StartGame();
		Host.Pause();
		Host.Resume();
		Assert.False(World.Printed("[Notification] background service started"));
		Assert.False(Memorizer.HasKey("isQuitBack"));
	}

	[Fact]
	public void AStartAfterClosingInTheBackgroundComputesTheTimeAway()
	{
		World.StartGame(17);
		Host.Pause();
		// Closed in the background 25 minutes ago: two enemies come, no weapon stops them.
		Memorizer.SetString("onPauseTime", (DataManager.Instance.onPauseTime - 1500).ToString("R"));
		Memorizer.Save();

		World.Restart();
		BootScene.Build();
		DataManager DM = DataManager.Instance;
		Assert.True(Host.RunUntil(() => DM.isQuitBack == "false" && BackGroundManager.Instance.isCalced && DM.enemyEncount > 0, 20));
		Assert.Equal(2, DM.enemyEncount);
		Assert.Equal("逃げた", DM.enemyStatusLog[0]);
		Assert.StartsWith("doku", DM.enemyNameLog[1]);
		Assert.True(DM.Prod > 300m);
	}

	[Fact]
	public void AutoSaveEveryMinuteKeepsProgressAcrossARestart()
	{
		World.StartGame();
		for (int i = 0; i < 3; i++) World.Touch("ProdScene/TouchProd/TouchProd");
		// The taps change nothing saved at once. The key appears when Time.time is about 60, the
		// one-minute mark, and holds "3".
		Assert.False(Memorizer.HasKey("touch"));
		Assert.True(Host.RunUntil(() => Memorizer.HasKey("touch"), 60f));
		Assert.InRange(Time.time, 59.9f, 60.1f);
		Assert.Equal("3", Memorizer.GetString("touch"));

		World.Restart();
		BootScene.Build();
		// After the restart, the loaded data brings back the three taps and the touchProd0
		// achievement.
		Assert.True(Host.RunUntil(() => DataManager.Instance.isLoadedAll, 5));
		Assert.Equal(3m, DataManager.Instance.touch);
		Assert.Equal(1, DataManager.Instance.achievement["touchProd0"]);
	}

	[Fact]
	public void VisualHelpersFollowTheCameraOutlineTextAndKeepManagers()
	{
		World.StartGame();
		GameObject.Find("CommonScene/MainCamera").transform.position = new Vector3(0, 2, -10);
		Host.Step();
		GameObject cover = GameObject.Find("CoverManager");
		// The cover follows the camera 0.5 in front of it, at z -9.5, and is drawn on top with
		// order 9999. BG follows the camera's y.
		Assert.Equal(new Vector3(0, 2, -9.5f), cover.transform.position);
		Assert.Equal(9999, cover.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.Equal(2f, GameObject.Find("CommonScene/BG").transform.position.y);
		// The outline copies the title's text and draws at sorting order 3.
		Assert.Equal(GameObject.Find("ProdScene/Title").GetComponent<TextOutLine>().text, GameObject.Find("ProdScene/Title/Outline").GetComponent<TextMesh>().text);
		Assert.Equal(3, GameObject.Find("ProdScene/Title/Outline").GetComponent<MeshRenderer>().sortingOrder);
		Assert.Null(GameObject.Find("CommonScene/PurchaseAd"));
		GameObject second = new GameObject("CoverManager2");
		second.AddComponent<SpriteRenderer>();
		second.AddComponent<CoverManager>();
		Host.Step();
		// A second CoverManager is destroyed after one step, so only the first is kept.
		Assert.True(second == null);

		int se = Count("[Sound] play SE0");
		// The AD button plays SE0 only once isFirstBuy is true.
		WeaponButton.isFirstBuy = false;
		World.Touch("CommonScene/ADButton");
		Assert.Equal(se, Count("[Sound] play SE0"));
		WeaponButton.isFirstBuy = true;
		World.Touch("CommonScene/ADButton");
		Assert.Equal(se + 1, Count("[Sound] play SE0"));

		GameObject indicator = AD_AMoAdManager.ins.indicator;
		// The indicator closes both from its View's OnMouseDown and from an OnClose message.
		indicator.SetActive(true);
		indicator.transform.Find("View").SendMessage("OnMouseDown");
		Assert.False(indicator.activeSelf);
		indicator.SetActive(true);
		indicator.SendMessage("OnClose");
		Assert.False(indicator.activeSelf);

		// Loading Story destroys CommonScene, while SceneCreator, BackGroundManager and
		// NotificationManager outlive the load.
		Application.LoadLevel("Story");
		Host.Step();
		Assert.Null(GameObject.Find("CommonScene"));
		Assert.NotNull(GameObject.Find("SceneCreator"));
		Assert.NotNull(GameObject.Find("BackGroundManager"));
		Assert.NotNull(GameObject.Find("NotificationManager"));
	}
}
