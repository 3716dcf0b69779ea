// The framework's rules that need no server: numbers, saves, the sliced unzip, the background
// service's reply, overlays and the native memory callback.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from its own World.Fresh().
	/// </summary>
	public FrameworkTests() { World.Fresh(); }

	[Fact]
	public void PowIsCappedAndFiveLengthUsesJapaneseUnits()
	{
		// 2^10 comes back exact, while 10^20 and 10^40 both return the eighteen-nine cap. 10^40 is
		// past decimal's range, so the cap must apply before an overflow is thrown.
		Assert.Equal(1024m, VelriNex.Math.Pow(2m, 10));
		Assert.Equal(999999999999999999m, VelriNex.Math.Pow(10m, 20));
		Assert.Equal(999999999999999999m, VelriNex.Math.Pow(10m, 40));
		// 12345678 / 10^4 is 1234.5678, which is expected as 1234.5 with the 万 unit, so further
		// digits are cut rather than rounded to 1234.6. 10^8 moves to 億 as 1.0.
		Assert.Equal("500.0", VelriNex.Math.FormatFiveLength(500m));
		Assert.Equal("1234.5万", VelriNex.Math.FormatFiveLength(12345678m));
		Assert.Equal("1.0億", VelriNex.Math.FormatFiveLength(100000000m));
	}

	[Fact]
	public void BindsKeepTheFirstOfEachKeyAndRecordUnknownOnes()
	{
		VelriNex.App.Init();
		// The text has mixed CRLF and LF endings, a line with no comma, a repeated key and a blank
		// line.
		File.WriteAllText(VelriNex.App.confPath, "a,1\r\nb\nb,2\na,3\n\n");
		VelriNex.Server.SetBind();
		// The first a,1 beats the later a,3. The bare "b" line gives no value, so b,2 is kept, and
		// an unknown key returns an empty string.
		Assert.Equal("1", VelriNex.Server.GetBind("a"));
		Assert.Equal("2", VelriNex.Server.GetBind("b"));
		Assert.Equal(string.Empty, VelriNex.Server.GetBind("x"));
		// The unknown "x" read above is recorded in useKeyCheck with -99999, while the known "a"
		// holds 1.
		Assert.Equal(1, VelriNex.Server.useKeyCheck["a"]);
		Assert.Equal(-99999, VelriNex.Server.useKeyCheck["x"]);

		// LANG is restored in finally even if Init throws, so the Japanese locale cannot leak into
		// later tests.
		string lang = Environment.GetEnvironmentVariable("LANG");
		try {
			Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
			VelriNex.App.Init();
		} finally {
			Environment.SetEnvironmentVariable("LANG", lang);
		}
		Assert.Equal("jp", VelriNex.User.languageFile);
	}

	[Fact]
	public void MemorizerAndUserSavesOutliveARestart()
	{
		Memorizer.SetString("Prod", "120.5");
		Memorizer.SetString("Prod", "130");
		Memorizer.Save();
		VelriNex.App.Init();
		VelriNex.User.SetData("uid", "first");
		VelriNex.User.SetData("uid", "second");
		VelriNex.User.Save();

		// After the restart, values come only from what Save wrote. For both stores the last of
		// two writes to a key is the one kept, and an unknown key reads as empty.
		World.Restart();
		Memorizer.Load();
		VelriNex.User.Init();
		Assert.Equal("130", Memorizer.GetString("Prod"));
		Assert.Equal("second", VelriNex.User.GetData("uid"));
		Assert.Equal(string.Empty, VelriNex.User.GetData("missing"));
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, VelriNex.User.GetDeviceID());

		Memorizer.DeleteAll();
		Assert.False(Memorizer.HasKey("Prod"));
	}

	[Fact]
	public void SlicedZipIsJoinedUnzippedAndNotRedone()
	{
		string root = Application.persistentDataPath;
		Directory.CreateDirectory(root + "/zip");
		byte[] zip;
		// leaveOpen keeps the MemoryStream usable after the archive is disposed, which is when the
		// central directory is written, so ToArray must come after the inner using.
		using (MemoryStream m = new MemoryStream()) {
			using (ZipArchive archive = new ZipArchive(m, ZipArchiveMode.Create, true)) {
				using (StreamWriter w = new StreamWriter(archive.CreateEntry("Img/a.png").Open())) w.Write(new string('x', 5000));
			}
			zip = m.ToArray();
		}
		// Each half is Base64-encoded alone into Img_1 and Img_2, the slice names for Img.zip with
		// a count of 2.
		int half = zip.Length / 2;
		File.WriteAllText(root + "/zip/Img_1.downloadfile", Convert.ToBase64String(zip, 0, half));
		File.WriteAllText(root + "/zip/Img_2.downloadfile", Convert.ToBase64String(zip, half, zip.Length - half));

		// Img/a.png lands under the persistent data root with all 5000 bytes, and the slices are
		// deleted. A second call then restores nothing.
		Zipper.UnZip(root + "/zip/Img.zip", 2);
		Assert.Equal(5000, new FileInfo(root + "/Img/a.png").Length);
		Assert.False(File.Exists(root + "/zip/Img_1.downloadfile"));

		File.Delete(root + "/Img/a.png");
		Zipper.UnZip(root + "/zip/Img.zip", 2);
		Assert.False(File.Exists(root + "/Img/a.png"));
	}

	[Fact]
	public void BackgroundServiceReplyFillsTheFields()
	{
		NotificationManager nm = new GameObject("NotificationManager").AddComponent<NotificationManager>();
		nm.weaponNum = new int[] { 2, 1 };
		nm.StartPause(true, nm.weaponNum, 60, 1000m, 10m, 100m, 5f, 0.5f, false, new string[0], new string[0]);
		// The sleep is real time because the reported interval is checked to be at least 1 s.
		System.Threading.Thread.Sleep(1100);
		nm.StartPause(false, nm.weaponNum, 60, 1000m, 10m, 100m, 5f, 0.5f, false, null, null);

		// The reply keeps the weapon counts and the 1000 passed in, and _sumprod sits exactly 100
		// below _prod.
		Assert.True(nm.isSetBackParamater);
		Assert.True(nm.background_interval >= 1.0);
		Assert.Equal(new int[] { 2, 1 }, nm.weaponNum);
		Assert.InRange(nm._prod, 110m, 130m);
		Assert.Equal(nm._prod - 100m, nm._sumprod);
		Assert.Equal(1000m, nm._maxprod);
		Assert.InRange(nm._energy, 3.5f, 4.5f);
	}

	[Fact]
	public void MemoryWarningReachesTheOneKeptReceiver()
	{
		new GameObject("First").AddComponent<MemoryManager>();
		new GameObject("Second").AddComponent<MemoryManager>();
		// Neither object is named MemoryManager, yet after two steps one by that name receives the
		// warning and only one MemoryManager is left.
		Host.Step(2);

		GameObject receiver = GameObject.Find("MemoryManager");
		receiver.SendMessage("DidReceiveMemoryWarning", "low");
		Assert.Single(Host.Objects(), g => g.GetComponent<MemoryManager>() != null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void OverlaysFadeToTheGoalAndTheIndicatorGoesAfterTenSeconds()
	{
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		FilterManager fm = new GameObject("FilterManager").AddComponent<FilterManager>();
		fm.filterPrefab = Resources.Load<GameObject>("Prefab/Filter");
		fm.indicatorPrefab = Resources.Load<GameObject>("Prefab/FilterIndicator");

		// Times run 0.5, 1.1, 9.1 and 10.1 s after these calls: the indicator is there at 9.1 s
		// and gone at 10.1 s.
		fm.ShowIndicator(30f);
		fm.ShowFilter(-79f);
		fm.ShowFadeIn(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), 1f);
		SpriteRenderer fade = GameObject.Find("FilterManager/FadeIn").GetComponent<SpriteRenderer>();
		// Alpha moves from 0 to 1 over 1 s and is near 0.5 at the halfway point. Past the end it
		// is exactly 1 and the FadeIn object is gone.
		Host.Run(0.5f);
		Assert.InRange(fade.color.a, 0.45f, 0.55f);
		Host.Run(0.6f);
		Assert.Equal(1f, fade.color.a);
		Assert.Null(GameObject.Find("FilterManager/FadeIn"));
		Assert.Equal(-79f, GameObject.Find("FilterManager/Filter").transform.position.z);

		Host.Run(8f);
		Assert.NotNull(GameObject.Find("FilterManager/Indicator"));
		Host.Run(1f);
		Assert.Null(GameObject.Find("FilterManager/Indicator"));
		fm.HideFilter();
		// HideFilter takes effect by the next step, hence the Step before the Find.
		Host.Step();
		Assert.Null(GameObject.Find("FilterManager/Filter"));

		// A second fade runs its whole time again.
		fm.ShowFadeIn(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), 1f);
		Host.Run(0.5f);
		Assert.InRange(GameObject.Find("FilterManager/FadeIn").GetComponent<SpriteRenderer>().color.a, 0.45f, 0.55f);
	}

	[Fact]
	public void UtilBuildsFromLayoutsSpinsTheIndicatorAndCachesDownloadedSprites()
	{
		GameObject parent = new GameObject("Parent");
		GameObject copy = VelriNex.Util.CreateGameObject("Prefab/Filter", "MyFilter", parent.transform);
		Assert.Same(copy, GameObject.Find("Parent/MyFilter"));
		// A missing prefab yields null instead of an object.
		Assert.Null(VelriNex.Util.CreateGameObject("Prefab/Missing", "None", parent.transform));

		GameObject indicator = VelriNex.Util.CreateIndicator();
		Host.Step();
		// The background collider stays off until isUse is set. A quarter second later it is on
		// and the sprite shown is img2.
		Assert.False(indicator.transform.Find("IndicatorBG").GetComponent<Collider2D>().enabled);
		indicator.GetComponent<Indicator>().isUse = true;
		Host.Run(0.25f);
		Assert.True(indicator.transform.Find("IndicatorBG").GetComponent<Collider2D>().enabled);
		Assert.Equal("img2", indicator.transform.Find("Indicator").GetComponent<SpriteRenderer>().sprite.name);

		Assert.Null(VelriNex.Util.GetSprite("none.png", VelriNex.Util.center));
		Directory.CreateDirectory(Application.persistentDataPath + "/Img");
		File.Copy(World.Root + "/stubs/GameServer/Img/" + Path.GetFileName(Directory.GetFiles(World.Root + "/stubs/GameServer/Img", "*.png")[0]), Application.persistentDataPath + "/Img/test.png");
		Sprite sprite = VelriNex.Util.GetSprite("test.png", VelriNex.Util.center);
		Assert.NotNull(sprite);
		// The second call returns the same Sprite instance, so a loaded sprite is reused rather
		// than read again.
		Assert.Same(sprite, VelriNex.Util.GetSprite("test.png", VelriNex.Util.center));
	}
}
