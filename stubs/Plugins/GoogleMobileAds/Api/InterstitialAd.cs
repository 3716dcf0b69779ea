// Stands in for the Google Mobile Ads Unity plugin's InterstitialAd: a request loads at once
// (AdLoaded, IsLoaded true); Show prints the empty ad, which opens and closes straight away
// (AdOpened, AdClosing, AdClosed), so AD_AdMob restores Time.timeScale. A shown ad must be loaded
// again before it can show again.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class InterstitialAd {
		public event EventHandler<EventArgs> AdLoaded = delegate {};
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad = delegate {};
		public event EventHandler<EventArgs> AdOpened = delegate {};
		public event EventHandler<EventArgs> AdClosing = delegate {};
		public event EventHandler<EventArgs> AdClosed = delegate {};
		public event EventHandler<EventArgs> AdLeftApplication = delegate {};

		private string adUnitId;
		private bool loaded;
		private bool destroyed;

		public InterstitialAd(string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request) {
			if (destroyed) {
				return;
			}
			loaded = true;
			AdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() {
			return loaded;
		}

		public void Show() {
			if (!loaded) {
				return;
			}
			loaded = false;
			Host.Print("[AdMob] interstitial " + adUnitId + " shown");
			AdOpened(this, EventArgs.Empty);
			AdClosing(this, EventArgs.Empty);
			AdClosed(this, EventArgs.Empty);
		}

		public void Destroy() {
			loaded = false;
			destroyed = true;
		}
	}
}
