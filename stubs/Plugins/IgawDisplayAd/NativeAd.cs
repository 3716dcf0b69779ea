// Stands in for the IgawDisplayAd Unity plugin's native ad and the model it delivers. The game
// never requests one, so it keeps its spot key and raises nothing; an impression it is told of is
// printed as what the service would record.
using System;
using UnityEngine;
using IgawDisplayAd.Common;

namespace IgawDisplayAd.NativeAd {
	public class NativeAdModel : EventArgs {
	}

	public class NativeAd {
		public event EventHandler<NativeAdModel> OnNativeAdRequestSucceeded = delegate {};
		public event EventHandler<ErrorResult> OnNativeAdRequestFailed = delegate {};

		private string spotKey;
		private bool destroyed;

		public NativeAd(string spotKey) {
			this.spotKey = spotKey;
		}

		public void impressionAction() {
			if (destroyed) {
				return;
			}
			Host.Print("[IgawDisplayAd] native ad " + spotKey + " impression");
		}

		public void destroyAd() {
			destroyed = true;
		}
	}
}
