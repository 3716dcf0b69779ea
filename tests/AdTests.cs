// The framework after the boot sync: the ads policy and its networks, the offer wall, review
// prompts.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using VelriNex;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each fact, so the constructor's start and run happen again
/// before every test.
/// </summary>
public class AdTests
{
	// A returning player at ProdScene, past AdMob's loading of its interstitials (one a second)
	// and the cooldown of the start interstitial that it may show then.
	public AdTests()
	{
		World.StartGame();
		Host.Run(8f);
	}

	/// <summary>
	/// Binds the network weights for one placement prefix as text and pins chartboost to "0", so
	/// Weights("p", 0, 1, 0) sets p_admob "0", p_amoad "1" and p_amoad_webview "0". Whole numbers
	/// like 0 and 1 read the same in any culture.
	/// </summary>
	static void Weights(string prefix, float admob, float amoad, float webview)
	{
		Server.bind[prefix + "_admob"] = "" + admob;
		Server.bind[prefix + "_amoad"] = "" + amoad;
		Server.bind[prefix + "_amoad_webview"] = "" + webview;
		Server.bind[prefix + "_chartboost"] = "0";
	}

	[Fact]
	public void BannerIsDrawnByWeightsAndInterstitialCallbacksRunOnceThroughTheCooldown()
	{
		Host.Output.Clear();
		// With all banner weight on AMoAd for the player's language file, the AMoAd banner line
		// has been printed two steps later.
		Weights("banner_rate_" + User.languageFile, 0, 1, 0);
		AdManager.ins.ShowBanner();
		Host.Step(2);
		Assert.True(World.Printed("[AMoAd] banner amoad-banner-sid shown"));
		Weights("banner_rate_" + User.languageFile, 0, 0, 1);
		AdManager.ins.ShowBanner();
		Host.Step(2);
		Assert.True(World.Printed("[WebView] " + Server.APP_ROOT + "/amoad/banner.html"));

		int calls = 0;
		// With admode_inter at "0", the callback runs inside ShowInterstitial itself, because
		// calls is checked with no step in between.
		Server.bind["admode_inter"] = "0";
		AdManager.ins.ShowInterstitial("item_inter", () => calls++);
		Assert.Equal(1, calls);
		Server.bind["admode_inter"] = "1";
		// The item_inter placement takes its weights from inter_rate_<language file>_item, and all
		// of them go to AMoAd here.
		Weights("inter_rate_" + User.languageFile + "_item", 0, 1, 0);
		AdManager.ins.ShowInterstitial("item_inter", () => calls++);
		Host.Step(2);
		Assert.Equal(2, calls);
		Assert.True(World.Printed("[AMoAd] interstitial amoad-item-inter-sid shown"));
		Host.Output.Clear();
		// Asked again at once, the callback still runs straight away and calls reaches 3. No
		// interstitial line appears, even after 1.1 more seconds.
		AdManager.ins.ShowInterstitial("item_inter", () => calls++);
		Assert.Equal(3, calls);
		Host.Run(1.1f);
		Assert.False(World.Printed("interstitial amoad-item-inter-sid shown"));
	}

	[Fact]
	public void AutoProdAndTotalProductionCountTowardsInterstitials()
	{
		// Two calls with 5 take autoprod_cnt_0 to 2, and a third call with 5 sets it back to 0. A
		// call with 20 counts under autoprod_cnt_1 instead.
		for (int i = 0; i < 2; i++) AdManager.ins.ShowAutoProdInter(5);
		Assert.Equal(2, PlayerPrefs.GetInt("autoprod_cnt_0"));
		AdManager.ins.ShowAutoProdInter(5);
		Assert.Equal(0, PlayerPrefs.GetInt("autoprod_cnt_0"));
		AdManager.ins.ShowAutoProdInter(20);
		Assert.Equal(1, PlayerPrefs.GetInt("autoprod_cnt_1"));

		bool shown = false;
		AdManager.ins.OnShowTotalProdInter = () => shown = true;
		// With admode_inter at "0", 500 does not call OnShowTotalProdInter but 1500 does. After
		// that, total_prod_inter_lv is 1 and GetTotalProdInter gives 100000.
		Server.bind["admode_inter"] = "0";
		AdManager.ins.ShowTotalProdInter(500);
		Assert.False(shown);
		AdManager.ins.ShowTotalProdInter(1500);
		Assert.True(shown);
		Assert.Equal(1, PlayerPrefs.GetInt("total_prod_inter_lv"));
		Assert.Equal(100000, AdManager.ins.GetTotalProdInter());
	}

	[Fact]
	public void AdMobShowsLoadedInterstitialsAndTimesOutOnAnUnloadedOne()
	{
		// With all trans weight on AdMob, three steps later the ad has been shown, time scale is
		// 1, nowInterKey is empty and the ad reports loaded.
		Weights("inter_rate_" + User.languageFile + "_trans", 1, 0, 0);
		Host.Output.Clear();
		AdManager.ins.ShowInterstitial("trans_inter");
		Host.Step(3);
		Assert.True(World.Printed("[AdMob] interstitial admob-trans-inter-unit shown"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(string.Empty, AD_AdMob.ins.nowInterKey);
		Assert.True(AD_AdMob.interstitial["trans_inter"].IsLoaded());

		AD_AdMob.interstitial["trans_inter"].Show();
		Host.Run(1.1f);
		// An ad made from "unloaded" replaces the entry. While the request waits on it, time scale
		// is 0 and the AdMob indicator is up.
		AD_AdMob.interstitial["trans_inter"] = new GoogleMobileAds.Api.InterstitialAd("unloaded");
		AdManager.ins.ShowInterstitial("trans_inter");
		Host.Step(3);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AD_AdMob.ins.admobIndicator.activeSelf);
		Host.Output.Clear();
		// Within 110 more steps the wait gives up: time scale returns to 1, the indicator hides
		// and no show line is printed.
		Host.Step(110);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AD_AdMob.ins.admobIndicator.activeSelf);
		Assert.False(World.Printed("shown"));

		// The timed-out type is loaded anew, so its next show plays.
		Host.Run(1.1f);
		AdManager.ins.ShowInterstitial("trans_inter");
		Host.Step(3);
		Assert.True(World.Printed("[AdMob] interstitial admob-trans-inter-unit shown"));
	}

	[Fact]
	public void AMoAdShowsWebviewInterstitialWithItsIndicator()
	{
		// interstitial_type picks the page, here pause_inter.html. The indicator and the webview
		// line are checked with no step after StartCoroutine.
		AdManager.ins.interstitial_type = "pause_inter";
		AD_AMoAdManager.ins.StartCoroutine(AD_AMoAdManager.ins.ShowWebviewInterstitial());
		Assert.True(AD_AMoAdManager.ins.indicator.activeSelf);
		Assert.True(World.Printed("[WebView] " + Server.APP_ROOT + "/amoad/pause_inter.html"));
		AD_AMoAdManager.ins.HideWebviewInterstitial();
		Assert.False(AD_AMoAdManager.ins.indicator.activeSelf);
	}

	[Fact]
	public void IgaworksSessionsFollowPauseAndTheBannerAnswersThroughItsListener()
	{
		Assert.True(World.Printed("[IGAWorks] firstTimeExperience FirstTimeExperience"));
		// Console.Error is redirected to catch the banner listener's message. It is put back in
		// finally, so a failing Pause or Resume leaves no redirected stream for other tests.
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter err = Console.Error;
		Console.SetError(log);
		try {
			Host.Pause();
			Host.Resume();
		} finally {
			Console.SetError(err);
		}
		Assert.True(World.Printed("[IGAWorks] endSession"));
		Assert.Contains("OnBannerAdReceiveSuccess event received.", log.ToString());
		// Output was not cleared in this test, so the count takes in lines from before Pause as
		// well as the one after Resume.
		Assert.Equal(2, Host.Output.FindAll(l => l == "[IGAWorks] startSession").Count);

		// A second copy, as a scene holding one brings, goes without tearing down the live plugin.
		new GameObject("AD_IGAWorks").AddComponent<AD_IGAWorks>();
		Host.Step(2);
		Assert.NotNull(IgawDisplayAd.IgawDisplayAdPlugin.OnBtnClickListener);
	}

	[Fact]
	public void CARewardWallOpensSignedAndReportsOnCloseAndPause()
	{
		string uid = SystemInfo.deviceUniqueIdentifier;
		// crypt is the lowercase hex SHA-1 of the device id followed by the key. BitConverter
		// gives "AB-0F-...", which becomes "ab0f...".
		byte[] hash = new SHA1CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(uid + "careward-api-key"));
		string crypt = BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();

		CARewardManager.instance.OnOpen();
		Assert.True(World.Printed("index.php?user_id=" + uid + "&crypt=" + crypt));
		Assert.True(CARewardManager.instance.Obj_BackApp.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("car"));
		// Closing hides the back button within three steps and leaves no WebViewObject/none. The
		// banner still shows through AMoAd afterwards.
		CARewardManager.instance.OnClose();
		Host.Step(3);
		Assert.False(CARewardManager.instance.Obj_BackApp.activeSelf);
		Assert.Null(GameObject.Find("WebViewObject/none"));
		Host.Output.Clear();
		Weights("banner_rate_" + User.languageFile, 0, 1, 0);
		AdManager.ins.ShowBanner();
		Host.Step(2);
		Assert.True(World.Printed("[AMoAd] banner amoad-banner-sid shown"));

		CARewardManager.instance.OnOpen();
		Host.Pause();
		Host.Step(3);
		Assert.False(CARewardManager.instance.Obj_BackApp.activeSelf);
		Assert.True(World.Printed("[WebView] closed"));

		// NotifyPid reports to IGAWorks under the default binds, but prints nothing once
		// is_careward_cpa is "0".
		AD_CARewardCampaign.ins.NotifyPid("p1", "c1");
		Assert.True(World.Printed("[IGAWorks] firstTimeExperience NotifyPid"));
		Host.Output.Clear();
		Server.bind["is_careward_cpa"] = "0";
		AD_CARewardCampaign.ins.NotifyPid("p2", "c2");
		Assert.False(World.Printed("NotifyPid"));
	}

	[Fact]
	public void ReviewCheckpointsLeadToTheReviewAndItsOneTimeBonus()
	{
		ReviewManager review = ReviewManager.instance;
		Host.Output.Clear();
		// These stage and character-purchase checkpoints open no dialog. The share checkpoint
		// does, with the leadReviewMsg1 text for the language file.
		review.CheckPoint_Stage(4);
		review.CheckPoint_CharaBuy(2, 4);
		Assert.False(World.Printed("[Dialog]"));

		review.CheckPoint_Share();
		Assert.Equal(1, PlayerPrefs.GetInt("unlock_use_share"));
		Assert.True(World.Printed("[Dialog] " + Server.GetBind("leadReviewMsg1_" + User.languageFile)));
		GameObject dialog = GameObject.Find("DialogManager");
		// Two OnYes messages to the DialogManager and two seconds end with the review URL opened,
		// chip at 10 and is_review at 1.
		dialog.SendMessage("OnYes");
		dialog.SendMessage("OnYes");
		Host.Run(2f);
		Assert.True(World.Printed("[OpenURL] " + Server.GetBind("review_url")));
		Assert.Equal(10, User.chip);
		Assert.Equal(1, PlayerPrefs.GetInt("is_review"));

		Host.Output.Clear();
		// After the review, a stage checkpoint brings no dialog.
		review.CheckPoint_Stage(3);
		Assert.False(World.Printed("[Dialog]"));
	}

	[Fact]
	public void ChipThresholdsOpenAndCloseTheWall()
	{
		ReviewManager review = ReviewManager.instance;
		// After a step, chip 5 makes the pref 7 and InvisibleWallButton true, and chip 50 makes
		// them 0 and false. The share unlock alone leaves it false, and chip 5 turns it true
		// again.
		User.chip = 5;
		Host.Step();
		Assert.Equal(7, PlayerPrefs.GetInt("unlock_use_virtual_coin_less_or_equal"));
		Assert.True(review.InvisibleWallButton());
		User.chip = 50;
		Host.Step();
		Assert.Equal(0, PlayerPrefs.GetInt("unlock_use_virtual_coin_less_or_equal"));
		Assert.False(review.InvisibleWallButton());
		review.CheckPoint_Share();
		Assert.Equal(1, PlayerPrefs.GetInt("unlock_use_share"));
		Assert.False(review.InvisibleWallButton());
		User.chip = 5;
		Host.Step();
		Assert.True(review.InvisibleWallButton());
	}
}
