// Stands in for the IgawDisplayAd Unity plugin's interstitial. The game never shows it, so it
// only keeps its spot key and raises nothing.
using System;
using IgawDisplayAd.Common;

namespace IgawDisplayAd.Interstitial {
	public class Interstitial {
		public event EventHandler<EventArgs> OnInterstitialReceiveSuccess = delegate {};
		public event EventHandler<ErrorResult> OnInterstitialReceiveFailed = delegate {};
		public event EventHandler<EventArgs> OnInterstitialClosed = delegate {};

		private string spotKey;

		public Interstitial(string spotKey) {
			this.spotKey = spotKey;
		}
	}
}
