// Stands in for the IgawDisplayAd Unity plugin's banner bridge: it hands each call to the Java
// banner class, which the engine stand-in implements, and gives that class the first commit's
// BannerEventCallbackListener proxy, through which the Java side answers the load result.
using UnityEngine;
using IgawDisplayAd.Common;

namespace IgawDisplayAd.Banner {
	public class BannerPlugin {
		private const string ANDROID_BANNER_PLUGIN_CLASS_NAME = "com.igaworks.displayad.unity.IgawDisplayAdBannerPlugin";

		private BannerEventCallbackListener proxy;
		private AndroidJavaObject plugin;

		public BannerPlugin(IEventCallbackListener listener) {
			proxy = new BannerEventCallbackListener(listener);
			plugin = new AndroidJavaObject(ANDROID_BANNER_PLUGIN_CLASS_NAME);
		}

		public void createBannerView(string spotKey, int gravity) {
			plugin.Call("createBannerView", spotKey, gravity, proxy);
		}

		public void startBannerAd(string spotKey) {
			plugin.Call("startBannerAd", spotKey);
		}

		public void pauseBannerAd(string spotKey) {
			plugin.Call("pauseBannerAd", spotKey);
		}

		public void stopBannerAd(string spotKey) {
			plugin.Call("stopBannerAd", spotKey);
		}

		public void setVisibility(bool visible) {
			plugin.Call("setVisibility", visible);
		}
	}
}
