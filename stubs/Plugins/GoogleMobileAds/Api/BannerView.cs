// Stands in for the Google Mobile Ads Unity plugin's BannerView: the network has no ad to offer,
// so a request loads at once (AdLoaded) and Show and Hide print where the empty banner would be.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class BannerView {
		public event EventHandler<EventArgs> AdLoaded = delegate {};
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad = delegate {};
		public event EventHandler<EventArgs> AdOpened = delegate {};
		public event EventHandler<EventArgs> AdClosing = delegate {};
		public event EventHandler<EventArgs> AdClosed = delegate {};
		public event EventHandler<EventArgs> AdLeftApplication = delegate {};

		private string adUnitId;
		private AdSize adSize;
		private AdPosition position;
		private bool destroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			this.adUnitId = adUnitId;
			this.adSize = adSize;
			this.position = position;
		}

		public void LoadAd(AdRequest request) {
			if (destroyed) {
				return;
			}
			AdLoaded(this, EventArgs.Empty);
		}

		public void Show() {
			if (destroyed) {
				return;
			}
			Host.Print("[AdMob] banner " + adUnitId + " shown (" + adSize + ", " + position + ")");
		}

		public void Hide() {
			if (destroyed) {
				return;
			}
			Host.Print("[AdMob] banner " + adUnitId + " hidden");
		}

		public void Destroy() {
			destroyed = true;
		}
	}
}
