// The PurchaseScene (items, weapons, boost, shares, review, free rewards) and
// the StatusScene (boards, enemy log, achievements), played through the layouts as the example
// plays them: touches are OnTouch messages, the popup's buttons are its UtilButtons.
using System;
using System.Linq;
using UnityEngine;
using VelriNex;
using Xunit;

public class PurchaseTests : IDisposable
{
	/// <summary>
	/// This is the path prefix of the item grid cells that Buy and several tests touch.
	/// </summary>
	const string Grid = "PurchaseScene/TuneUpItem/TuneUpItem/";
	/// <summary>
	/// Open sets this field after World.StartGame has built the managers.
	/// </summary>
	DataManager DM;

	// A returning player (explanations 1 to tutorial seen) switched to the scene.
	void Open(string scene, int tutorial = 17)
	{
		World.StartGame(Enumerable.Range(1, tutorial).ToArray());
		DM = DataManager.Instance;
		// These statics outlive a test in the same process, so they are reset before every scene
		// opens. The scene then runs for 1.5 s before the test touches it.
		WeaponButton.isFirstBuy = false;
		ItemButton.total_cnt = 0;
		SceneCreator.Instance.BackDirectories(scene);
		Host.Run(1.5f);
	}

	// No game code threw while the test played.
	public void Dispose() { Assert.Empty(Host.Exceptions.Select(e => e.ToString())); }

	static void Touch(string path) { World.Touch(path); }

	static string Text(string path) { return GameObject.Find(path).GetComponent<TextMesh>().text; }

	static bool Shown(string path) { return GameObject.Find(path) != null; }

	static int Count(string text) { lock (Host.Output) return Host.Output.Count(l => l.Contains(text)); }

	static void Buy(string key)
	{
		// Buy opens the item's popup through its BG and presses the popup's buy button.
		Touch(Grid + key + "/BG");
		Touch("Popup/Window/bt_buy");
	}

	[Fact]
	public void ItemsRevealUnlockAndBuyEachType()
	{
		Open("PurchaseScene");
		// Status 2 shows the Lock, and touch 30 removes it, matching the 30-tap unlock text in the
		// popup test.
		Assert.False(Shown(Grid + "touchProd0"));
		Assert.Equal(0, DM.itemStatus["AutoProd0"]);
		Assert.Equal(1, DM.itemStatus["AutoProd0UP1"]);
		Assert.Equal(2, DM.itemStatus["touchProd1"]);
		Assert.True(Shown(Grid + "touchProd1/Lock"));
		DM.Prod = 100000m;

		DM.touch = 30;
		Host.Step();
		Assert.False(Shown(Grid + "touchProd1/Lock"));
		Buy("touchProd1");
		// Buying touchProd1 makes it the tap item. AutoProd0UP1 doubles speed to 2, and after a
		// step WeaponAAUP1, which that purchase unlocks, raises the WeaponAA limit to 10.
		Assert.Equal("touchProd1", DM.TouchprodName);
		Assert.Equal(1, DM.touchLevel);
		Assert.Equal(1, DM.achievement["touchProd1"]);
		Buy("AutoProd0UP1");
		Assert.Equal(2m, DM.Speed);
		Host.Step();
		Buy("WeaponAAUP1");
		Assert.Equal(10, DM.weaponLimit["WeaponAA"]);
		Buy("WeaponAuto1");
		// The WeaponAuto1 popup stays open after a buy, so a second bt_buy buys again and the
		// shown count follows.
		Assert.Equal(1, DM.itemNum["WeaponAuto1"]);
		Touch("Popup/Window/bt_buy");
		Assert.Equal(2, DM.itemNum["WeaponAuto1"]);
		Assert.Contains("所持数:2", Text("Popup/Window/Text1"));
		float energy = DM.energy;
		Buy("Sword1");
		Assert.Equal(energy + 10f, DM.energy);
		// Sword1 adds 10 energy. story1 turns to status 0, and two steps later the Story level
		// loads.
		Buy("story1");
		Assert.Equal(0, DM.itemStatus["story1"]);
		Host.Step(2);
		Assert.Equal("Story", Application.loadedLevelName);
	}

	[Fact]
	public void ItemPopupTextsFollowTheStatus()
	{
		Open("PurchaseScene");
		Touch(Grid + "touchProd1/BG");
		// A locked item shows ????? as its title, its cost and unlock condition, no buy button and
		// a black icon.
		Assert.Equal("?????", Text("Popup/Window/Title"));
		Assert.Equal("必要コスト:100\nボタンを30回タップで\nアンロック", Text("Popup/Window/Text1"));
		Assert.False(Shown("Popup/Window/bt_buy"));
		Touch(Grid + "WeaponAAUP1/BG");
		Assert.Equal("必要コスト:200\n小教授のマナ強化購入でアンロック", Text("Popup/Window/Text1"));
		Touch(Grid + "AutoProd0UP2/BG");
		Assert.Equal("必要コスト:500\n小教授1個でアンロック", Text("Popup/Window/Text1"));
		Assert.Equal(Color.black, GameObject.Find("Popup/Window/Icon").GetComponent<SpriteRenderer>().color);

		Touch(Grid + "AutoProd0/BG");
		Assert.Equal("小教授", Text("Popup/Window/Title"));
		// An open item shows its real title, and bt_open closes the popup.
		Assert.Equal("必要コスト:0\n解放済み\n毎秒ＭＰを生み出す小さな教授", Text("Popup/Window/Text1"));
		Touch("Popup/Window/bt_open");
		Assert.False(Shown("Popup/Window"));
	}

	[Fact]
	public void ShortMPShakesAndEveryThirdBuyShowsAnInterstitial()
	{
		Open("PurchaseScene");
		DM.Prod = 10m;
		int shakes = Count("SE2");
		Buy("Sword1");
		// With 10 MP the buy plays SE2, charges nothing and keeps the popup open.
		Assert.Equal(shakes + 1, Count("SE2"));
		Assert.Equal(10m, DM.Prod);
		Assert.True(Shown("Popup/Window/bt_buy"));
		Touch("Popup/Window/bt_close");

		DM.Prod = 1000m;
		AdManager.ins.interstitial_type = "none";
		Buy("Sword1");
		// The short buy is not counted: the interstitial type changes only on the third paid buy.
		// Three Sword1 at 100 each bring 1000 down to 700.
		Buy("Sword1");
		Assert.Equal("none", AdManager.ins.interstitial_type);
		Buy("Sword1");
		Assert.Equal("item_inter", AdManager.ins.interstitial_type);
		Assert.Equal(700m, DM.Prod);
	}

	[Fact]
	public void WeaponPriceGrowsUntilTheLimit()
	{
		Open("PurchaseScene");
		DM.Prod = 1000m;
		Touch("PurchaseScene/Weapon/WeaponAA/Button");
		Assert.Equal("見習いの杖", Text("Popup/Window/Title"));
		Assert.StartsWith("必要コスト:10\n個数:0\n所持制限:5\n", Text("Popup/Window/Text1"));
		for (int i = 0; i < 5; i++) Touch("Popup/Window/bt_buy");
		// Each copy costs 1.5 times the last: 10 + 15 + 22.5 + 33.75 + 50.625 = 131.875. The sixth
		// price, 75.9375, is shown as 76.
		Assert.Equal(1000m - 10m - 15m - 22.5m - 33.75m - 50.625m, DM.Prod);
		Assert.StartsWith("必要コスト:76\n個数:5\n", Text("Popup/Window/Text1"));

		int shakes = Count("SE2");
		decimal prod = DM.Prod;
		// At the limit of 5 a buy plays SE2 and charges nothing. The Num and Limit labels update
		// after a step.
		Touch("Popup/Window/bt_buy");
		Assert.Equal(shakes + 1, Count("SE2"));
		Assert.Equal(prod, DM.Prod);
		Host.Step();
		Assert.Equal(5, DM.weaponNum["WeaponAA"]);
		Assert.Equal("×5\n", Text("PurchaseScene/Weapon/WeaponAA/Num"));
		Assert.Equal("最大:5個\n", Text("PurchaseScene/Weapon/WeaponAA/Limit"));
	}

	[Fact]
	public void FirstWeaponBuyLeadsTheTutorial()
	{
		// A tutorial of 0 marks no explanation as seen, so every other button is ignored until
		// WeaponAA, which starts explanation 9.
		Open("PurchaseScene", 0);
		DM.Prod = 1000m;
		foreach (string b in new[] { "Weapon/WeaponAB/Button", "BoostStart/BoostStart", "Share/Share", "Share/Review", "Free/FreeAD", "TuneUpItem/TuneUpItem/Sword1/BG" })
			Touch("PurchaseScene/" + b);
		Assert.False(Shown("Popup/Window") || Shown("BoostPopup") || Shown("FreePopup"));

		Touch("PurchaseScene/Weapon/WeaponAA/Button");
		Assert.True(ExplainManager.Instance.isExplained[9]);
		Touch("Popup/Window/bt_buy");
		Assert.False(Shown("Popup/Window"));
		// The first weapon buy closes the popup and sets isFirstBuy, and five explanation touches
		// reach 15. After that, WeaponAA and Sword1 open nothing, and buying AutoProd0UP1 records
		// 17.
		Assert.True(WeaponButton.isFirstBuy);
		for (int i = 0; i < 5; i++) ExplainManager.Instance.SendMessage("OnTouch");
		Assert.True(ExplainManager.Instance.isExplained[15]);

		Touch("PurchaseScene/Weapon/WeaponAA/Button");
		Touch(Grid + "Sword1/BG");
		Assert.False(Shown("Popup/Window"));
		Buy("AutoProd0UP1");
		Assert.True(ExplainManager.Instance.isExplained[17]);
		Assert.Equal(2m, DM.Speed);
	}

	[Fact]
	public void BoostSpendsServerChipsForTheBoost()
	{
		Open("PurchaseScene");
		User.chip = 100;
		// The chips are sent with LocalToServer before the popup reads them.
		ServerManager.Instance.StartCoroutine(ServerManager.Instance.LocalToServer());
		Host.Run(1f);
		Touch("PurchaseScene/BoostStart/BoostStart");
		Host.Run(1f);
		Assert.Equal("ＭＰが大幅に上がる魔力の結晶。\nＭＰがぐんと上がる。\n\n所持数:100個", Text("BoostPopup/Popup/Explain"));
		Touch("BoostPopup/Popup/bt_buy2");
		Assert.True(Host.RunUntil(() => !Shown("BoostPopup"), 5));
		// bt_buy2 spends 40 of the 100 chips for boostX 4 and a boost above 55. ServerToLocal then
		// brings back 60, so the server holds the spend as well.
		Assert.True(DM.boost > 55m);
		Assert.Equal(4m, DM.boostX);
		Assert.Equal(60, User.chip);
		User.chip = 0;
		ServerManager.Instance.StartCoroutine(ServerManager.Instance.ServerToLocal());
		Host.Run(1f);
		Assert.Equal(60, User.chip);

		// While a boost runs, the boost button opens nothing.
		Touch("PurchaseScene/BoostStart/BoostStart");
		Assert.False(Shown("BoostPopup"));
	}

	[Fact]
	public void BoostWithTooFewChipsShakesAndCloses()
	{
		Open("PurchaseScene");
		Touch("PurchaseScene/BoostStart/BoostStart");
		Touch("BoostPopup/Popup/bt_close");
		Host.Step();
		// A close touched in the same frame as the opening leaves the popup and filter shown. A
		// later close removes both.
		Assert.True(Shown("BoostPopup") && Shown("FilterManager/Filter"));
		Host.Run(1f);
		int shakes = Count("SE2");
		// With no chips, bt_buy1 plays SE2 and starts no boost.
		Touch("BoostPopup/Popup/bt_buy1");
		Assert.Equal(shakes + 1, Count("SE2"));
		Host.Run(0.5f);
		Assert.Equal(0m, DM.boost);
		Touch("BoostPopup/Popup/bt_close");
		Host.Step();
		Assert.False(Shown("BoostPopup") || Shown("FilterManager/Filter"));
	}

	[Fact]
	public void SharesSendTheTextAndTheServerImage()
	{
		Open("PurchaseScene");
		// The expected sheet line is the share text, the URL and the title.png under persistent
		// data.
		string sheet = "[Share sheet] " + Server.GetBind("share_text") + " " + Server.GetBind("share_url") + " image: " + Application.persistentDataPath + "/title.png";
		Touch("PurchaseScene/Share/Link/Line");
		Assert.True(World.Printed(sheet));
		Host.Run(1f);
		// The link share prints the sheet but pays no chips. The popup's bt_share pays 20, and
		// ShareButton's bt_ok prints the sheet a third time.
		Assert.Equal(0, User.chip);

		Touch("PurchaseScene/Share/Share");
		Assert.Equal("シェアしてＭＰブースト！", Text("Popup/Window/Title"));
		Touch("Popup/Window/bt_share");
		Assert.Equal(2, Count(sheet));
		Assert.True(Host.RunUntil(() => World.Printed("賢者の石をGETしました"), 5));
		Assert.Equal(20, User.chip);

		Touch("PurchaseScene/Share/ShareButton");
		Assert.Equal("シェアする", Text("Popup/Window/Title"));
		Touch("Popup/Window/bt_ok");
		Assert.Equal(3, Count(sheet));
	}

	[Fact]
	public void BoostLinksMarkThePostForTheReward()
	{
		Open("PurchaseScene");
		DM.boost = 30m;
		Touch("PurchaseScene/Share/Share");
		// During a boost the share popup has no share button.
		Assert.Equal("ＭＰブースト中", Text("Popup/Window/Title"));
		Assert.False(Shown("Popup/Window/bt_share"));
		DM.boost = 0m;
		Touch("PurchaseScene/Share/Share");
		Touch("Popup/Window/bt_share/Twitter");
		// The bt_share/Twitter child marks the post, and an "OK" reply to OnPostTwitter then pays
		// 20 chips.
		Assert.True(App.isPostBoost);
		SNSManager.Instance.OnPostTwitter("OK");
		Assert.True(Host.RunUntil(() => User.chip == 20, 5));
	}

	[Fact]
	public void ReviewOpensTheStoreAndPaysOnce()
	{
		Open("PurchaseScene");
		Assert.Equal("レビュー", Text("PurchaseScene/Share/Review/Text"));
		for (int i = 0; i < 2; i++) {
			Touch("PurchaseScene/Share/Review");
			Assert.Equal("レビューで賢者の石GET！", Text("Popup/Window/Title"));
			Touch("Popup/Window/bt_ok");
			Assert.True(World.Printed("[OpenURL] " + Server.GetBind("review_url")));
			Assert.False(Shown("Popup/Window"));
			Host.Run(1.5f);
			// The chips arrive between 1.5 and 3 s after bt_ok. On the second pass they stay at
			// 10, so only one review pays, and is_review is saved as 1.
			Assert.Equal(i * 10, User.chip);
			Host.Run(1.5f);
			Assert.Equal(10, User.chip);
		}
		Assert.Equal(1, PlayerPrefs.GetInt("is_review"));
	}

	[Fact]
	public void AchievementsShareOrReplayTheStory()
	{
		Open("StatusScene");
		string grid = "StatusScene/Achievement/Achievement/";
		// Achievement cells appear two steps after they are set.
		Assert.False(Shown(grid + "doku1"));
		DM.achievement["story0"] = 1;
		DM.achievement["doku1"] = 1;
		DM.achievement["touchProd1"] = 1;
		Host.Step(2);
		Touch(grid + "doku1/AchieveButton");
		Assert.Equal("毒キノコ退治", Text("Popup/Window/Title"));
		Touch("Popup/Window/bt_share");
		string img = Application.persistentDataPath + "/Img/";
		// Shares use the achievement's image under Img: an enemy image for doku1 and the grid
		// item's image for touchProd1.
		Assert.True(World.Printed("image: " + img + "ProdScene/EnemyManager/doku1L.png"));
		Touch(grid + "touchProd1/AchieveButton");
		Touch("Popup/Window/bt_share");
		Assert.True(World.Printed("image: " + img + "PurchaseScene/TuneUpItem/TuneUpItem/touchProd1.png"));

		Touch(grid + "story0/AchieveButton");
		// story0 offers bt_ok, which replays the story by loading the Story level.
		Assert.True(Shown("Popup/Window/bt_ok"));
		Touch("Popup/Window/bt_ok");
		Host.Step(2);
		Assert.Equal("Story", Application.loadedLevelName);
	}

	[Fact]
	public void StatusBoardsAndTheEnemyLog()
	{
		Open("StatusScene");
		DM.touch = 42;
		DM.logID = DM.PushEnemyLog("doku1", "逃げた", 1.5f, 123456789m);
		DM.logID = DM.PushEnemyLog("doku2", "逃げた", 0f, 0m);
		Host.Step();
		Assert.StartsWith("開発経験\n一番強力な魔法\nほかの人も使えるように\n", Text("StatusScene/Status/StatusLeftBoard"));
		string[] values = Text("StatusScene/Status/StatusBoard").Split('\n');
		// The board's third line is firstProdTime and its fifth line is the touch count.
		Assert.Equal(DM.firstProdTime, values[2]);
		Assert.Equal("42", values[4]);
		// Log0 is the newest entry, doku2 with 0. Log1 holds 123456789, shown as -1億ＭＰ.
		Assert.Equal("被害なし", Text("StatusScene/Status/EnemyLog/Log0/LogMes"));
		Assert.Equal("-1億ＭＰ", Text("StatusScene/Status/EnemyLog/Log1/LogMes"));

		Touch("StatusScene/Status/EnemyLog/Log2");
		// Log2 holds no entry, so touching it opens no popup.
		Assert.False(Shown("Popup/Window"));
		Touch("StatusScene/Status/EnemyLog/Log1");
		Assert.Equal("毒キノコ", Text("Popup/Window/Title"));
		Assert.Equal("説明:マナを吸う毒キノコ\n最大でＭＰの5%を削る\n", Text("Popup/Window/Text1"));
	}

	[Fact]
	public void FreeRewardsOpenTheWallsInOrder()
	{
		Open("PurchaseScene");
		Assert.Equal("無料で賢者の石GET", Text("PurchaseScene/Free/FreeAD/Text"));
		Touch("PurchaseScene/Free/FreeAD");
		Host.Step();
		// FreeAD shows only Pattern3. Each of its three buttons prints its wall's message, and
		// bt_close removes the popup along with its filter.
		Assert.True(Shown("FreePopup/Pattern3") && !Shown("FreePopup/Pattern1") && !Shown("FreePopup/Pattern2"));
		Assert.Equal("無料で賢者の石をもらう", Text("FreePopup/Disp"));
		Touch("FreePopup/Pattern3/bt_wall_2");
		Assert.True(World.Printed("[Tapjoy] offer wall: no offers"));
		Touch("FreePopup/Pattern3/bt_wall_3");
		Assert.True(World.Printed("[Noah] offer wall: no offers"));
		Touch("FreePopup/Pattern3/bt_wall_1");
		Assert.True(World.Printed("[WebView] http://car.mobadme.jp/"));
		Touch("FreePopup/bt_close");
		Host.Step();
		Assert.False(Shown("FreePopup") || Shown("FilterManager/Filter"));
	}

	[Fact]
	public void WallButtonShowsWhileTheReviewStateAllows()
	{
		Open("PurchaseScene");
		Assert.True(Shown("PurchaseScene/Free/Wall/Text"));
		Touch("PurchaseScene/Free/Wall");
		Host.Step();
		Assert.True(Shown("FreePopup/Pattern3"));
		Touch("FreePopup/bt_close");
		User.chip = 50;
		Host.Step(2);
		// Raising chips to 50 hides the Wall text and disables its collider two steps later.
		Assert.False(Shown("PurchaseScene/Free/Wall/Text"));
		Assert.False(GameObject.Find("PurchaseScene/Free/Wall").GetComponent<BoxCollider2D>().enabled);
	}
}
