using System;

namespace GoogleMobileAds.Common {
	// A client that does absolutely nothing but will not crash. This client is useful for
	// scenarios where you don't want to ship AdMob (like for testing) without having
	// to remove all the AdMob methods.
	internal class DummyClient :
		IGoogleMobileAdsBannerClient,
		IGoogleMobileAdsInterstitialClient {
		/// <summary>
		/// The listener is ignored, so no ad events are ever raised.
		/// </summary>
		public DummyClient(IAdListener listener) {
		}

		#region Banner client
		public void CreateBannerView(String adUnitId, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition position) {
		}

		public void LoadAd(GoogleMobileAds.Api.AdRequest request) {
		}

		public void ShowBannerView() {
		}

		public void HideBannerView() {
		}

		public void DestroyBannerView() {
		}
		#endregion

		#region Interstitial client
		public void CreateInterstitialAd(String adUnitId) {
		}

		/// <summary>
		/// Always true, so callers go on to ShowInterstitial, which does nothing.
		/// </summary>
		public bool IsLoaded() {
			return true;
		}

		public void ShowInterstitial() {
		}

		public void DestroyInterstitial() {
		}
		#endregion
	}
}
