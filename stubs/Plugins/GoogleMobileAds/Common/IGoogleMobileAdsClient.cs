// Stands in for the Google Mobile Ads Unity plugin's client interfaces: the banner and
// interstitial calls that a platform client (here only the first commit's DummyClient) answers,
// and the listener it is given. The listener has no members because no client calls it.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common {
	public interface IAdListener {
	}

	public interface IGoogleMobileAdsBannerClient {
		void CreateBannerView(String adUnitId, AdSize adSize, AdPosition position);
		void LoadAd(AdRequest request);
		void ShowBannerView();
		void HideBannerView();
		void DestroyBannerView();
	}

	public interface IGoogleMobileAdsInterstitialClient {
		void CreateInterstitialAd(String adUnitId);
		void LoadAd(AdRequest request);
		bool IsLoaded();
		void ShowInterstitial();
		void DestroyInterstitial();
	}
}
