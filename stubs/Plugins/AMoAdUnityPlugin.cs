// Stands in for the AMoAd Unity plugin: registered banners and interstitials by sid. The network
// has no ad to offer, so Show and ShowInterstitialAd print the empty ad (the banner's size and
// place, the interstitial's panel image) and the close calls print that it is gone.
using System.Collections.Generic;
using UnityEngine;

public static class AMoAdUnityPlugin {
	public enum BannerSize {
		B320x50
	}

	public enum HorizontalAlign {
		Center
	}

	public enum VerticalAlign {
		Bottom
	}

	public enum AdjustMode {
		Responsive
	}

	public enum RotateTransition {
		FlipFromLeft
	}

	public enum ClickTransition {
		Jump
	}

	public enum AndroidRotateTransition {
		None
	}

	public enum AndroidClickTransition {
		None
	}

	// sid -> where the banner sits; sid -> panel image of the interstitial.
	private static Dictionary<string, string> banners = new Dictionary<string, string>();
	private static Dictionary<string, string> interstitials = new Dictionary<string, string>();
	private static HashSet<string> openInterstitials = new HashSet<string>();

	public static void Register(string sid, BannerSize bannerSize, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign,
			AdjustMode adjustMode, RotateTransition rotateTransition, ClickTransition clickTransition, string imageName,
			int x, int y, AndroidRotateTransition androidRotateTransition, AndroidClickTransition androidClickTransition) {
		banners[sid] = bannerSize + " " + horizontalAlign + " " + verticalAlign;
	}

	public static void Show(string sid) {
		if (banners.ContainsKey(sid)) {
			Host.Print("[AMoAd] banner " + sid + " shown (" + banners[sid] + ")");
		}
	}

	public static void Hide(string sid) {
		if (banners.ContainsKey(sid)) {
			Host.Print("[AMoAd] banner " + sid + " hidden");
		}
	}

	public static void RegisterInterstitialAd(string sid) {
		interstitials[sid] = string.Empty;
	}

	public static void SetInterstitialPanel(string sid, string imageName) {
		if (interstitials.ContainsKey(sid)) {
			interstitials[sid] = imageName;
		}
	}

	public static void ShowInterstitialAd(string sid) {
		if (interstitials.ContainsKey(sid) && openInterstitials.Add(sid)) {
			Host.Print("[AMoAd] interstitial " + sid + " shown (panel " + interstitials[sid] + ")");
		}
	}

	public static void CloseInterstitialAd(string sid) {
		if (openInterstitials.Remove(sid)) {
			Host.Print("[AMoAd] interstitial " + sid + " closed");
		}
	}
}
