// Stands in for the IgawDisplayAd Unity plugin's entry point: init and destroy, and the listener
// told when a full-screen ad opened from a button has finished. The stand-in opens none, so the
// listener is kept and never called.
using UnityEngine;

namespace IgawDisplayAd {
	public static class IgawDisplayAdPlugin {
		public delegate void onBtnClickListener(bool finish);

		public static onBtnClickListener OnBtnClickListener;

		public static void init() {
			Debug.Log("IgawDisplayAdPlugin.init");
		}

		public static void destroy() {
			OnBtnClickListener = null;
			Debug.Log("IgawDisplayAdPlugin.destroy");
		}
	}
}
