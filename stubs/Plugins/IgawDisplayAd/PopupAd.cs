// Stands in for the IgawDisplayAd Unity plugin's popup ad. The game never shows it, so it only
// keeps its spot key and raises nothing.
using System;
using IgawDisplayAd.Common;

namespace IgawDisplayAd.PopupAd {
	public class PopupAd {
		public event EventHandler<EventArgs> OnPopupAdReceiveSuccess = delegate {};
		public event EventHandler<ErrorResult> OnPopupAdReceiveFailed = delegate {};
		public event EventHandler<EventArgs> OnPopupAdClosed = delegate {};

		private string spotKey;

		public PopupAd(string spotKey) {
			this.spotKey = spotKey;
		}
	}
}
