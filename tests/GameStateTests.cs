// The game's state: production and boost, the state across a restart, the enemies'
// figures and their log, the share text, the explanation record and the time away computed
// without the background service. Each test starts from the booted device with the game's
// managers added.
using System;
using UnityEngine;
using Xunit;

public class GameStateTests
{
	/// <summary>
	/// Every Managers call reassigns this field, so after a restart it points at the rebuilt
	/// manager.
	/// </summary>
	DataManager DM;

	public GameStateTests()
	{
		World.Boot();
		Managers();
	}

	void Managers()
	{
		DM = Add<DataManager>();
		Add<ExplainManager>();
		Add<SoundManager>();
		Add<EnemyManager>();
		Add<BackGroundManager>();
		// The wait allows up to 5 for both loads, then two more steps run before the tests read
		// the managers.
		Assert.True(Host.RunUntil(() => DM.isLoadedAll && ExplainManager.Instance.isLoaded, 5));
		Host.Step(2);
	}

	static T Add<T>() where T : Component
	{
		// An existing component is reused, so calling Managers after BootScene.Build does not add
		// a second copy.
		T found = UnityEngine.Object.FindObjectOfType<T>();
		return found != null ? found : new GameObject(typeof(T).Name).AddComponent<T>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static void Near(decimal expected, decimal actual)
	{
		// This is an absolute tolerance of 0.05 for values that grow with simulated time.
		Assert.True(Math.Abs(expected - actual) < 0.05m, "expected " + expected + ", was " + actual);
	}

	[Fact]
	public void ProductionGrowsBySpeedAndBoostOverTime()
	{
		Assert.Equal(1m, DM.Speed);
		decimal start = DM.Prod;
		Host.Run(3f);
		Near(start + 3m, DM.Prod);

		// At speed 1 over 3 s, the 2 boosted seconds at 3 × 1 add 6 and the last second adds 1,
		// giving start + 3 + 6 + 1. The boost counts down to 0.
		DM.boost = 2m;
		DM.boostX = 3m;
		Host.Run(3f);
		Near(start + 3m + 2m * 3m + 1m, DM.Prod);
		Assert.Equal(0m, DM.boost);
		Assert.Equal(DM.Prod, DM.sumprod);

		// The touch adds 1 to Prod, sumprod, touch and touchSumProd. The spend lowers Prod by 5
		// without changing sumprod, and maxprod follows sumprod.
		DM.SetAddProd(1m, true);
		DM.SetSubProd(5m, false);
		Assert.Equal(1m, DM.touch);
		Assert.Equal(1m, DM.touchSumProd);
		Assert.Equal(DM.sumprod, DM.maxprod);
		Assert.Equal(DM.sumprod - 5m, DM.Prod);
	}

	[Fact]
	public void StateOutlivesARestart()
	{
		DM.Prod = 1234.5m;
		DM.weaponNum["WeaponAB"] = 3;
		DM.itemStatus["touchProd1"] = 1;
		DM.achievement["doku2"] = 1;
		DM.TouchprodName = "touchProd1";
		DM.autoprodSpeed["AutoProd0"] = 2m;
		DM.boost = 30m;
		// PushEnemyLog returns the new log id, which is 1 for the first push here.
		DM.logID = DM.PushEnemyLog("doku1", "逃げた", 1.5f, 40m);
		DM.onPauseTime = 1700000000.25;
		DM.SaveSaveData();
		Memorizer.Save();

		World.Restart();
		BootScene.Build();
		Managers();
		// Loading runs at the restored speed 2 with the boost counting down, so Prod may rise a
		// little and boost falls just under 30. Unset entries read their defaults: 0 for a weapon
		// and -1 for an item.
		Assert.True(DM.Prod >= 1234.5m && DM.Prod < 1236m);
		Assert.Equal(3, DM.weaponNum["WeaponAB"]);
		Assert.Equal(0, DM.weaponNum["WeaponAA"]);
		Assert.Equal(1, DM.itemStatus["touchProd1"]);
		Assert.Equal(-1, DM.itemStatus["touchProd0"]);
		Assert.Equal(1, DM.achievement["doku2"]);
		Assert.Equal("touchProd1", DM.TouchprodName);
		Assert.Equal(2m, DM.Speed);
		Assert.True(DM.boost > 29m && DM.boost < 30m);
		Assert.Equal(1, DM.logID);
		Assert.Equal(new[] { "doku1", string.Empty }, new[] { DM.enemyNameLog[0], DM.enemyNameLog[1] });
		Assert.Equal(1.5f, DM.enemyDamageLog[0]);
		Assert.Equal(40m, DM.enemyDestroyLog[0]);
		Assert.Equal(1700000000.25, DM.onPauseTime);
	}

	[Fact]
	public void EnemiesTakeTheirShareAndAreLogged()
	{
		EnemyManager enemies = EnemyManager.Instance;
		DM.Prod = 1000m;
		DM.energy = 100f;
		// Each enemy takes a tenth here, 100 of 1000 Prod and 10 of 100 energy. Both amounts are
		// subtracted and added to the running totals.
		Assert.Equal(100m, enemies.OnDestroyed("doku2", 1, DM.Prod));
		Assert.Equal(10f, enemies.OnDamage("doku1", 1, DM.energy));
		Assert.Equal(900m, DM.Prod);
		Assert.Equal(90f, DM.energy);
		Assert.Equal(100m, DM.enemyDestroy);
		Assert.Equal(10f, DM.enemyDamage);

		GameObject slot = new GameObject("Log");
		slot.AddComponent<SpriteRenderer>();
		Child(slot, "Icon").AddComponent<SpriteRenderer>();
		TextMesh text = Child(slot, "LogMes").AddComponent<TextMesh>();
		// The slot is wired like an enemy log button bound to entry 0, the newest.
		slot.AddComponent<EnemyLogButton>().num = 0;
		// There are eleven pushes, i = 1 to 11. The last is doku2 with 110000 at index 0, and
		// index 9 holds i = 2 with 20000. 110000 is 11 × 10^4, shown as -11万ＭＰ.
		for (int i = 1; i <= 11; i++) {
			DM.logID = DM.PushEnemyLog("doku" + (i % 2 + 1), i % 2 == 0 ? "倒した" : "逃げた", 0f, i * 10000m);
		}
		Host.Step(2);
		Assert.Equal(11, DM.logID);
		Assert.Equal("doku2", DM.enemyNameLog[0]);
		Assert.Equal(110000m, DM.enemyDestroyLog[0]);
		Assert.Equal(20000m, DM.enemyDestroyLog[9]);
		Assert.Equal("-11万ＭＰ", text.text);

		// A push with 0 destroyed switches the slot to the no-damage text.
		DM.PushEnemyLog("doku1", "倒した", 0f, 0m);
		Host.Step();
		Assert.Equal("被害なし", text.text);
	}

	[Fact]
	public void ShareTextIsFilledWithThePlayersFigures()
	{
		DM.Prod = 12345678m;
		DM.maxprod = 20000000m;
		DM.charaLevel = 2;
		DM.touch = 15m;
		// %prod% 12345678 becomes 1234.5万, %level% shows charaLevel plus one, %newline% becomes a
		// line break, and %maxprod% 20000000 becomes 2000.0万.
		Assert.Equal("1234.5万MP Lv3 15回\n最高2000.0万",
			DM.Rep("%prod%MP Lv%level% %touch%回%newline%最高%maxprod%"));
	}

	[Fact]
	public void ExplanationsAreRecordedAcrossStarts()
	{
		ExplainManager explain = ExplainManager.Instance;
		TextMesh text = explain.GetComponent<TextMesh>();
		Assert.False(explain.isExplained[0]);
		// Loading Main records explanation 0 and the story0 achievement.
		Application.LoadLevel("Main");
		Host.Step(2);
		Assert.True(explain.isExplained[0]);
		Assert.Equal(1, DM.achievement["story0"]);

		explain.Explain(10);
		Assert.Equal("杖を買ったね！", text.text);
		// Five touches move to the next text and a sixth clears it. After the restart, 10 and 15
		// are recorded but 2 and 16 are not.
		for (int i = 0; i < 5; i++) explain.SendMessage("OnTouch");
		Assert.Equal("小教授のマナ強化をタップしてね", text.text);
		explain.SendMessage("OnTouch");
		Assert.Equal(string.Empty, text.text);

		World.Restart();
		BootScene.Build();
		Managers();
		explain = ExplainManager.Instance;
		Assert.True(explain.isExplained[0] && explain.isExplained[10] && explain.isExplained[15]);
		Assert.False(explain.isExplained[2] || explain.isExplained[16]);
		Assert.Equal(string.Empty, explain.GetComponent<TextMesh>().text);

		// Closed while explanation 2 is shown: the next start goes on with 3, then 4.
		explain.Explain(2);
		World.Restart();
		BootScene.Build();
		Managers();
		explain = ExplainManager.Instance;
		text = explain.GetComponent<TextMesh>();
		// Explanation 3 is recorded and shown at once at start, and one touch moves on to the next
		// text.
		Assert.True(explain.isExplained[3]);
		Assert.Equal("小教授もＭＰを生み出してくれるよ", text.text);
		explain.SendMessage("OnTouch");
		Assert.Equal("たまったＭＰで杖を買ってみよう", text.text);
	}

	[Fact]
	public void TimeAwayIsComputedWithoutTheService()
	{
		BackGroundManager background = BackGroundManager.Instance;
		DM.weaponNum["WeaponAA"] = 2;
		DM.weaponNum["WeaponAB"] = 2;
		DM.onPauseTime = 1000;
		DM.onResumeTime = 2200;
		decimal start = DM.Prod;

		// 1200 s away: half speed (1 MP/s) for 1200 s, and an enemy every 600 s, each beaten by a
		// weapon it is weak to.
		background.StartCoroutine(background.OnBackGroundCalc(null, 0, 0, 0, 0, null, false));
		// The check right after StartCoroutine works because the coroutine runs up to its first
		// yield inside the call.
		Assert.True(background.isCalced);
		// Being away 1200 s adds 600 here and brings 1200 / 600 = 2 enemies. Each win uses one
		// weapon, so four weapons drop to two and two log entries are written.
		Assert.Equal(start + 600m, DM.Prod);
		Assert.Equal(2, DM.enemyEncount);
		Assert.Equal(2, DM.enemyBreakOnBack);
		Assert.Equal(2, DM.weaponNum["WeaponAA"] + DM.weaponNum["WeaponAB"]);
		Assert.Equal(new[] { "倒した", "倒した", string.Empty }, new[] { DM.enemyStatusLog[0], DM.enemyStatusLog[1], DM.enemyStatusLog[2] });
		Assert.Equal(2, DM.logID);
	}
}
